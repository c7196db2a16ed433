/*
 * Namespaces that some files name in a using directive but take nothing from; declared empty so
 * those directives compile.
 */
namespace EZCameraShake { }
namespace SpriteGlow { }
namespace UI { }
namespace Helper { }
namespace UnityEngine.UI { }
