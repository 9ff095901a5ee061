// CloudOnce's namespace that AchievementManager imports; nothing from it is used, and an empty namespace is seen only in its own assembly.
namespace Trollpants.CloudOnce.Internal.TaskMachinery { }
