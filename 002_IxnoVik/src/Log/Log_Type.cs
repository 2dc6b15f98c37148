/*
 * Defines three log severity levels, in the order error, warning, info.
 */
namespace IxnoVik.Log
{
    public enum Log_Type
    {
        ERROR,
        WARNING,
        INFO
    }
}
