/*
 * Has no string converter attribute, so System.Text.Json with default options writes these values
 * as numbers.
 */
namespace ClassLibraryShared.Models
{
    public enum Versions
    {
        Normal, NormalAndBeginner, Free
    }
}
