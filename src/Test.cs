/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;
using Framework;
using Framework.Data;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using Game.Scripts.Main;
using Framework.Scenes;

public class Test : MonoBehaviour
{
}
