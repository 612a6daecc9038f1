/*
 * Parses one skill entry from a JSON object whose numeric values arrive as strings, and turns each
 * '|' in the description into a line break.
 */
using UnityEngine; 
using LitJson;

namespace Game.Scripts.Common.Data
{
public class SkillData
{
	public int skillId;
	public int skillType;
	public string description;
	public int effect;
	public int score;
	
    public SkillData ()
	{
    }

	public void SetData(JsonData data)
	{
		this.skillId        = int.Parse((string)data["skill_id"]);
		this.skillType      = int.Parse((string)data["skill_type"]);

        this.description    = ((string)data["description"]).Replace('|', '\n');
		this.effect         = int.Parse((string)data["effect"]);
		this.score          = int.Parse((string)data["score"]);
	}

    public void Log()
	{
		
	}

}
}
