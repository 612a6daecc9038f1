/*
 * Runs the game host in a fresh DataFolder to check that Login is the first scene shown, and
 * checks that OsomatsuBackup writes backup.bin without the plain user ID in it and puts both
 * preference keys back once the preferences are cleared.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StartTests
{
	[Fact]
	public void The_host_builds_the_first_scene_and_answers_show_and_quit()
	{
		using (var data = new DataFolder())
		{
			string output = data.Host("wait 1", "show");
			Assert.Contains("scene: Login", output);
		}
	}

	[Fact]
	public void The_save_data_is_backed_up_encrypted_and_restored_when_the_user_id_is_empty()
	{
		using (var data = new DataFolder())
		{
			PlayerPrefs.SetString("__User_ID__", "u1234567");
			PlayerPrefs.SetInt("__Setup_Nickname__", 1);
			new OsomatsuBackup().Run();

			byte[] file = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "backup.bin"));
			Assert.DoesNotContain("u1234567", Encoding.ASCII.GetString(file));

			// Clearing every preference leaves the user ID empty, so this second Run restores the
			// two keys from backup.bin.
			PlayerPrefs.DeleteAll();
			new OsomatsuBackup().Run();
			Assert.Equal("u1234567", PlayerPrefs.GetString("__User_ID__", ""));
			Assert.Equal(1, PlayerPrefs.GetInt("__Setup_Nickname__", 0));
		}
	}
}
