/*
 * Keeps an encrypted on-device copy of selected PlayerPrefs so player data can come back after the
 * stored user id is wiped. Run picks the direction: an empty user id restores from the file, any
 * other id writes a fresh backup. GenerateBackup joins thirty values with '#' in a fixed order,
 * ASCII-encodes, encrypts and writes them; SaveFromBackup reverses those steps and writes each
 * field back under its key by position. Both field lists must keep the same order and count.
 */
using System;
using UnityEngine;
using System.Text;
using Framework.Utils;
using Game.Scripts.Common.Data;

/// <summary>
/// 端末初期化商品用データのバックアップ/復旧処理（おそ松くん用）
/// </summary>
public class OsomatsuBackup : MonoBehaviour
{
    /// <summary>
    /// Never assigned, so it stays 0: a missing integer key is written as "0" and restores as 0.
    /// </summary>
    private int nullInteger;
    /// <summary>
    /// Only its first character is used for splitting. Field values must not contain it, or every
    /// later position shifts on restore.
    /// </summary>
    private string delimiter = "#";
    /// <summary>
    /// Marker written for missing string keys. Restore maps it back to an empty string, so an
    /// absent key comes back as an empty string rather than absent.
    /// </summary>
    private string nullString = "{null}";

    /// <summary>
    /// 実行
    /// </summary>
    public void Run()
    {
        Debug.Log(PlayerPrefs.GetString("__User_ID__", string.Empty));
        // The id is the switch: a wiped device has no id and restores, and a normal start
        // overwrites the backup with current data.
        if (PlayerPrefs.GetString("__User_ID__", string.Empty) == string.Empty)
        {
            SaveFromBackup();
        }
        else
        {
            GenerateBackup();
        }
    }

    /// <summary>
    /// バックアップファイルによる復旧
    /// </summary>
    public void SaveFromBackup()
    {
        // バックアップファイルを取得する
        BackupFileGenerator bfg = new BackupFileGenerator();
        byte[] datas = bfg.GetBackupData();
        // With no backup file, a backup is written from the current prefs instead and nothing is
        // restored.
        if (datas == null)
        {
            // バックアップファイルが存在していない場合はバックアップを取る
            GenerateBackup();
            return;
        }
        // バックアップファイルを復号する
        EncryptionConverter dc = new EncryptionConverter();
        // A file written with different EncryptionConverter settings throws here, and nothing in
        // this method catches it.
        datas = dc.Decryption(datas);

        // 文字列に変換する
        string str = System.Text.Encoding.ASCII.GetString(datas);
        // トークンで分割
        string[] wlist = str.Split(delimiter[0]);

        // nullかどうか
        for (int i = 0; i < wlist.Length; i++)
        {
            // Turns the null marker back into empty; a stored value that is literally "{null}"
            // also becomes empty.
            wlist[i] = (wlist[i] == nullString) ? string.Empty : wlist[i];
        }

        //* 保存したデータをPlayerPrefsに格納
        PlayerPrefs.SetString("__User_ID__", wlist[0]);// ユーザーID
        // A non-numeric integer field or fewer than 30 fields throws partway through, after the
        // earlier keys have already been set.
        PlayerPrefs.SetInt("__Setup_Nickname__", int.Parse(wlist[1]));// ニックネームをつけたかどうか
        PlayerPrefs.SetInt("__Notice_ID__", int.Parse(wlist[2]));// 通知ID
        PlayerPrefs.SetString("__last_displayed_notice_date__", wlist[3]);// 最後に表示した日付

        PlayerPrefs.SetInt("__PlayerRepositories__CurrentExp__", int.Parse(wlist[4]));// プレイヤーの経験値
        PlayerPrefs.SetInt("__PlayerRepositories__Matsu__", int.Parse(wlist[5]));// プレイヤー松の数
        PlayerPrefs.SetInt("__PlayerRepositories__ChangeItemTicket__", int.Parse(wlist[6]));// アイテム変化の券
        PlayerPrefs.SetString("__PlayerRepositories__Receipt__", wlist[7]);// レシート
        PlayerPrefs.SetString("__PlayerRepositories__ReceiptSendTime__", wlist[8]);// レシートの送信時間
        PlayerPrefs.SetString("__SavedMaster_chara__", wlist[9]);// キャラクターのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_skill__", wlist[10]);// スキルのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_item__", wlist[11]);// アイテムのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_userrank__", wlist[12]);// ユーザーランクのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_chararank__", wlist[13]);// キャラクターランクのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_matsupoint__", wlist[14]);// 松ポイントのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_tuning__", wlist[15]);// チューニングのマスターデータ
        PlayerPrefs.SetString("__SavedMaster_FLAG__", wlist[16]);// マスタデータフラグ
        PlayerPrefs.SetInt("__Pref_LoginCount__", int.Parse(wlist[17]));// ログインカウント
        PlayerPrefs.SetString("__Pref_LastLoginDate__", wlist[18]);// 最終ログイン日時
        PlayerPrefs.SetString("__LifeRepositories__full_recover_time__", wlist[19]);// ライフが満タンになる時間
        PlayerPrefs.SetInt("__OsomatsuRepositories__osomatsu_info_created", int.Parse(wlist[20]));// おそマツ情報作成
        PlayerPrefs.SetInt("__OsomatsuRepositories__osomatsu_info_", int.Parse(wlist[21]));// おそマツ情報
        PlayerPrefs.SetInt("__ItemDataRepositories__item_info_created", int.Parse(wlist[22]));// アイテム情報作成
        PlayerPrefs.SetInt("__ItemDataRepositories__item_info_", int.Parse(wlist[23]));// アイテム情報
        PlayerPrefs.SetString("__LoginBonusRepositories__LoginBonusHistories_", wlist[24]);// ログインボーナスの履歴
        PlayerPrefs.SetInt("__TakeOverManager__Status_", int.Parse(wlist[25]));// 引き継ぎ状態
        PlayerPrefs.SetString("__TakeOverManager__SecretCode_", wlist[26]);// 引き継ぎコード
        PlayerPrefs.SetString("__TakeOverManager__Backup_", wlist[27]);// 引き継ぎのすべてのデータ
        PlayerPrefs.SetString("__ItemRepositories__ItemDataDictionary__", wlist[28]);
        PlayerPrefs.SetString("__Pazzmatsu__lastDateGetEventData_", wlist[29]);
        // Save writes the restored values to disk straight away instead of waiting for the app to
        // quit.
        PlayerPrefs.Save();

        Debug.Log("save");
    }

    /// <summary>
    /// リポジトリをもとにバックアップファイルを生成する
    /// </summary>
    public void GenerateBackup()
    {
        Debug.Log("Generate a backup file");
        StringBuilder sb = new StringBuilder();

        sb.Append(PlayerPrefs.GetString("__User_ID__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__Setup_Nickname__", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__Notice_ID__", nullInteger)).Append(delimiter);
        // Date fields fall back to DateUtil.UNIX_EPOCH_STR and the receipt send time to "0"
        // instead of the marker, so those restore as those values rather than empty.
        sb.Append(PlayerPrefs.GetString("__last_displayed_notice_date__", DateUtil.UNIX_EPOCH_STR)).Append(delimiter);

        sb.Append(PlayerPrefs.GetInt("__PlayerRepositories__CurrentExp__", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__PlayerRepositories__Matsu__", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__PlayerRepositories__ChangeItemTicket__", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__PlayerRepositories__Receipt__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__PlayerRepositories__ReceiptSendTime__", "0")).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_chara__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_skill__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_item__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_userrank__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_chararank__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_matsupoint__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_tuning__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__SavedMaster_FLAG__", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__Pref_LoginCount__", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__Pref_LastLoginDate__", DateUtil.UNIX_EPOCH_STR)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__LifeRepositories__full_recover_time__", DateUtil.UNIX_EPOCH_STR)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__OsomatsuRepositories__osomatsu_info_created", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__OsomatsuRepositories__osomatsu_info_", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__ItemDataRepositories__item_info_created", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__ItemDataRepositories__item_info_", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__LoginBonusRepositories__LoginBonusHistories_", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetInt("__TakeOverManager__Status_", nullInteger)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__TakeOverManager__SecretCode_", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__TakeOverManager__Backup_", nullString)).Append(delimiter);
        sb.Append(PlayerPrefs.GetString("__ItemRepositories__ItemDataDictionary__", nullString)).Append(delimiter);
        // The last field has no trailing delimiter, so Split yields exactly thirty pieces.
        sb.Append(PlayerPrefs.GetString("__Pazzmatsu__lastDateGetEventData_", nullString));

        // ASCII turns any non-ASCII character in a value into '?', and the restore path decodes
        // with ASCII as well.
        byte[]data = System.Text.Encoding.ASCII.GetBytes(sb.ToString());

        EncryptionConverter ec = new EncryptionConverter();
        data = ec.Encryption(data);

        BackupFileGenerator bfg = new BackupFileGenerator();
        // Replaces any earlier backup file.
        bfg.Generate(data);
    }

    /// <summary>
    /// バックアップファイルを削除する
    /// </summary>
    public void DeleteBackup()
    {
        BackupFileGenerator bfg = new BackupFileGenerator();
        // Deleting when no file exists does nothing.
        bfg.DeleteBackupData();
    }
}
