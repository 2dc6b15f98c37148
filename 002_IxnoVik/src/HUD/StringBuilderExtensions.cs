using System.Text;

namespace IxnoVik.HUD
{
    /// <summary>
    /// Appends numbers and formatted values to a HUD window text (HUD_Sprite.Text) edited in
    /// place, for counters rewritten every frame.
    /// </summary>
    public static class StringBuilderExtensions
    {
        public static StringBuilder Concat(this StringBuilder builder, int value)
        {
            return builder.Append(value);
        }

        public static StringBuilder Concat(this StringBuilder builder, float value)
        {
            return builder.Append(value);
        }

        public static StringBuilder ConcatFormat<A>(this StringBuilder builder, string format, A arg1)
        {
            return builder.AppendFormat(format, arg1);
        }

        public static StringBuilder ConcatFormat<A, B>(this StringBuilder builder, string format, A arg1, B arg2)
        {
            return builder.AppendFormat(format, arg1, arg2);
        }
    }
}
