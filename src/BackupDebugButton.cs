/*
 * Debug panel for the backup flow: its label shows the stored user id and whether the backup file
 * exists, and its button wipes the user id and quits.
 */
using System.Collections;
using System.IO;
using Game.Scripts.Common.Data;
using UnityEngine;
using UnityEngine.UI;

public class BackupDebugButton : MonoBehaviour
{
    const string fileName = "backup.bin";

    public Text userId;

    public void Update()
    {
        // A new coroutine starts every frame, and the label is set before the one-second wait, so
        // the text refreshes every frame.
        StartCoroutine(UpdateUserId());
    }

    public IEnumerator UpdateUserId()
    {
        bool isActive = false;
        if (!File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            isActive = false;
        }
        else
        {
            isActive = true;
        }
        userId.text = "userid = " + PlayerPrefs.GetString("__User_ID__", string.Empty) + "file:" + isActive;
        yield return new WaitForSeconds(1.0f);
    }

    public void DataDestructionButton()
    {
        // An empty id is what sends OsomatsuBackup.Run down the restore-from-file path on the next
        // run.
        PlayerPrefs.SetString("__User_ID__", string.Empty);
        Application.Quit();
    }
}
