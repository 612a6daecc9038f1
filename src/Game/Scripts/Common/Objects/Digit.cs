/*
 * An empty MonoBehaviourBase component with no members of its own.
 */
using Framework.Base;

namespace Game.Scripts.Common.Objects
{
    public class Digit : MonoBehaviourBase
    {
    }
}
