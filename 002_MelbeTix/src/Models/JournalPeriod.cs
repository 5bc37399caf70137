/*
 * Reporting periods selectable for viewing and exporting the access journal.
 */
namespace MelbeTix.Models;

public enum JournalPeriod
{
    Today = 0,
    Yesterday = 1,
    CurrentWeek = 2,
    LastWeek = 3,
    CurrentMonth = 4,
    LastMonth = 5,
}
