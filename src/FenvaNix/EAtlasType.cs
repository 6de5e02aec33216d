/*
 * Atlas type names in the FenvaNix namespace, with ui as the default value 0.
 */
namespace FenvaNix
{
    public enum EAtlasType
    {
        ui,
        ball_atlas,
        gaming_props,
        obstacle
    }
} 
