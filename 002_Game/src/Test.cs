using UnityEngine;
using Framework;
using Framework.Data;
using Framework.DataTable;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using Game.Scripts.Common.Objects.Menu;
using Game.Scripts.Main;
using Game.Scripts.Main.Manager;
using Game.Scripts.Main.UI;
using Framework.Sounds;
using Framework.Scenes;

public class Test : MonoBehaviour
{
}
