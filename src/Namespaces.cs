// Namespaces that several files import and that hold nothing in this build.
namespace Framework.Common { }
namespace Framework.Data { }
namespace Framework.Localize { }
namespace Framework.Objects.CommonView { }
namespace Framework.Plugin { }
namespace Framework.ResourceManagement { }
namespace Framework.Scenes { }
namespace Framework.UI { }
namespace Game.Scripts.Animation.UI { }
namespace Game.Scripts.Common.Helpers { }
namespace Game.Scripts.Common.PlayerRepo { }
namespace Game.Scripts.Common.UI.Debug { }
namespace Game.Scripts.Libs.Support { }
namespace Osomatsu.Manager { }
