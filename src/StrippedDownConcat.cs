/*
 * Appends a format to a StringBuilder with "{0}" replaced by an int, digit by digit, so no string
 * is made for the number. Only "{0}" is understood.
 */
using System.Text;

public class StrippedDownConcat
{
    public void Format(StringBuilder sb, string format, int arg0)
    {
        for (int i = 0; i < format.Length; i++)
        {
            if (format[i] == '{' && i + 2 < format.Length && format[i + 1] == '0' && format[i + 2] == '}')
            {
                AppendInt(sb, arg0);
                i += 2;
            }
            else
            {
                sb.Append(format[i]);
            }
        }
    }

    private static void AppendInt(StringBuilder sb, int value)
    {
        long number = value;
        if (number < 0)
        {
            sb.Append('-');
            number = -number;
        }
        long divisor = 1;
        while (divisor * 10 <= number)
        {
            divisor *= 10;
        }
        while (divisor > 0)
        {
            sb.Append((char)('0' + number / divisor));
            number %= divisor;
            divisor /= 10;
        }
    }
}
