// Stand-in for plug-in namespaces the game only names in using lines (All In 1 Sprite Shader, Stores, GameSettingData); each holds one internal placeholder type so the namespace exists for another assembly.
namespace AllIn1SpriteShader { internal static class Placeholder { } }
namespace Stores { internal static class Placeholder { } }
namespace GameSettingData { internal static class Placeholder { } }
