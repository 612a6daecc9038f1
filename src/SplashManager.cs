/*
 * Declares an empty MonoBehaviourBase subclass that adds no behavior of its own.
 */
using Framework.Base;

public class SplashManager : MonoBehaviourBase
{
}
