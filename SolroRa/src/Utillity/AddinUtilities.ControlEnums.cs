/*
 * Enums for which corners get rounded and for a control's interaction state; both default to zero,
 * None and Normal.
 */
namespace SolroRa.Utillity
{
     public enum RoundStyle
    {
        None = 0,
        All = 1,
        Left = 2,
        Right = 3,
        Top = 4,
        Bottom = 5,
        BottomLeft = 6,
        BottomRight = 7
    }

     public enum ControlState
     {
         Normal = 0,
         Hover = 1,
         Pressed = 2,
         Focused = 3
     }
}
