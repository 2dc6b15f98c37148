/*
 * Pooled objects expose a settable index and an in-use flag.
 */
using System;
namespace IxnoVik.Performance
{
    public interface IPoolable
    {
        int Index { get; set; }
        bool Used { get; set; }
    }
}
