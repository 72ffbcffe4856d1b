// Small working replacement for StringLeakTest's ConcatFormat, handing on to .NET's own
// AppendFormat.
using System.Text;

namespace StringLeakTest
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder ConcatFormat<A>(this StringBuilder builder, string format, A arg1)
        {
            return builder.AppendFormat(format, arg1);
        }

        public static StringBuilder ConcatFormat<A, B>(this StringBuilder builder, string format, A arg1, B arg2)
        {
            return builder.AppendFormat(format, arg1, arg2);
        }

        public static StringBuilder ConcatFormat<A, B, C>(this StringBuilder builder, string format, A arg1, B arg2, C arg3)
        {
            return builder.AppendFormat(format, arg1, arg2, arg3);
        }
    }
}
