/*
 * Placeholders: these namespaces are imported by the editor's forms (CourseEditor, RomMain,
 * RouteEditMode3D), which use nothing from them, and a namespace exists only while it holds a type.
 */
namespace LibLevelEditor.UI.EntityTypes
{
    public static class EntityTypesNamespace
    {
    }
}

namespace LibLevelEditor.UI.Util
{
    public static class UtilNamespace
    {
    }
}

namespace LibLevelEditor.UI.InteractiveRenderControl.InputStates
{
    public static class InputStatesNamespace
    {
    }
}
