/*
 * Reads, writes and deletes a single fixed-name file in Application.persistentDataPath, storing
 * bytes exactly as given; OsomatsuBackup hands it already-encrypted data.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Backup file generator.BackupFile作成
/// </summary>
public class BackupFileGenerator
{
    /// <summary>
    /// バックアップファイル名
    /// </summary>
    const string fileName = "backup.bin";

    /// <summary>
    /// バックアップファイルを生成する
    /// </summary>
    /// <param name="data">Data.</param>
    public void Generate(byte[] data)
    {
        // WriteAllBytes replaces any existing backup file completely.
        File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, data);
    }

    /// <summary>
    /// バックアップデータを取得する
    /// </summary>
    public byte[] GetBackupData()
    {
        // A missing file returns null rather than throwing, and OsomatsuBackup treats null as
        // having no backup yet.
        if (!File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            return null;
        }
        else
        {
            return File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
        }
    }

    /// <summary>
    /// バックアップデータを削除する
    /// </summary>
    public void DeleteBackupData()
    {
        // Deleting when no file exists does nothing.
        if (!File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            return;
        }
        else
        {
            File.Delete(Application.persistentDataPath + "/" + fileName);
        }
    }
}
