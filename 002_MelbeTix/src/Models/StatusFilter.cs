/*
 * Four filter states; Disable, valued zero, is the enum default.
 */
namespace MelbeTix.Models;

public enum StatusFilter
{
    Disable = 0,
    Active = 1,
    Stop = 2,
    Pause = 3,
}
