/*
 * Exposes the active player character's stats and sets its scene-specific motion, layer, position
 * and render order. The stat properties read the repository's current player data on every access,
 * while GetYurushitoAttribute uses the record cached by Initialize, so Initialize must run before
 * it.
 */
using UnityEngine;

public class PlayerObject : ShitoObject
{
    private YurushitoData.YurushitoPlayerData playerShito;

    public int AttackPower
    {
        get
        {
            return Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().Power;
        }
    }

    public double ChargePower
    {
        get
        {
            return Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().Charge;
        }
    }

    public int shitoIndex
    {
        get
        {
            return Singleton<YurushitoRepositories>.Instance.GetCurrentYurushitoPlayerData().YurushitoID;
        }
    }

    public void Initialize(int playerShitoID)
    {
        playerShito = Singleton<YurushitoRepositories>.Instance.GetYurushitoPlayerData(playerShitoID);
    }

    public void SetPlayer(int id)
    {
        // Acts on whichever object carries the "Player" tag, which need not be this object.
        GameObject obj = GameObject.FindGameObjectWithTag("Player");
        // On the Map scene the layer becomes 9, and the else branch below still plays M_Idling.
        if(Application.loadedLevelName=="Map")
            obj.layer = 9;
        if (Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
        {
            obj.GetComponent<UniYurushitoDynamic>().NormalAction();
            // For id 3 in puzzle scenes the object moves 60 units left of its current local
            // position, so each repeated call shifts it further.
            if(id==3)
                obj.transform.localPosition-=new Vector3(60f,0f,0f);
        }
        else
        {
            obj.GetComponent<UniYurushitoDynamic>().M_Idling();
        }
    }

    public void changePlayer(int id)
    {
        GameObject obj = GameObject.FindGameObjectWithTag("Player");
        UniYurushitoDynamic uniyurishto = obj.GetComponent<UniYurushitoDynamic>();
        if (Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
        {
            // The coroutine runs on this component, so deactivating this object stops the motion
            // setup.
            StartCoroutine(uniyurishto.SetYurushitoPlayer(YurushitoData.YurushitoMotion.Battle_Wait));
        }
        else
        {
            StartCoroutine(uniyurishto.SetYurushitoPlayer(YurushitoData.YurushitoMotion.Map_Walk));
        }
        if (Application.loadedLevelName == "Pazzle" || Application.loadedLevelName == "Pazzle_Boss")
        {
        	// Puzzle scenes draw the player at render queue 3100; every other scene uses 3000.
        	obj.renderer.material.renderQueue = 3100;
    	}
    	else
        {
        	obj.renderer.material.renderQueue = 3000;
    	}
    }


    public int GetYurushitoAttribute()
    {
        //YUrushitoType  月、火、木、金、土
        //attribute      曜１　火２　水３　木４　金５ 月６ 土　７
        if (playerShito.isMoon(playerShito.YurushitoType))
        {
            return 6;
        }
        else if (playerShito.isSpring(playerShito.YurushitoType))
        {
            return 1;
        }
        else if (playerShito.isSummer(playerShito.YurushitoType))
        {
            return 2;
        }
        else if (playerShito.isAutumn(playerShito.YurushitoType))
        {
            return 3;
        }
        else if (playerShito.isWinter(playerShito.YurushitoType))
        {
            return 4;
        }
        else
        {
            return 5;
        }

    }
}
