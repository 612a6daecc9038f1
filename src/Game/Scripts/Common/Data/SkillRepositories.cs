/*
 * Keeps the skill masters in a singleton list keyed by skill_id. SetSkillMasterWithJsonData
 * updates matching entries in place and appends new ones. GetSkillMasterAtId returns the first
 * entry with the given id, or null.
 */
using UnityEngine; 
using System.Collections.Generic;
using LitJson;

namespace Game.Scripts.Common.Data
{
public class SkillRepositories : Singleton<SkillRepositories>
{		
    private List<SkillData> _skills;
    public SkillRepositories()
	{
        this._skills = new List<SkillData>();
	}

    public void SetSkillMasterWithJsonData(JsonData data)
	{
        int cnt = data.Count;
        for (int i = 0; i < cnt; i++)
		{		
			bool exist = false;
            int count2 = _skills.Count;
			for (int j = 0; j < count2; j++)
			{
                // count2 is read again for each incoming skill, so appended entries are matched
                // too. Incoming skills that repeat a skill_id therefore end up as one entry
                // holding the later values.
                if (int.Parse((string)data[i]["skill_id"]) == _skills[j].skillId)
				{
                    this._skills[j].SetData(data[i]);
					exist = true;
					break;
				}
			}
			
			if (exist == false)
			{
                SkillData skillData = new SkillData();
                skillData.SetData(data[i]);
                this._skills.Add(skillData);
			}
		}
	}

    public SkillData GetSkillMasterAtId(int skillId)
    {
        int cnt = _skills.Count;
        for (int i = 0; i < cnt; i++)
        {
            if (skillId == this._skills[i].skillId)
            {
                return this._skills[i];
            }
        }
        return null;
    }
}
}
