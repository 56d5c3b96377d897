/*
 * Applies a binary CSS operator (+, -, *, /, %) to two numbers, two colors, or a color and a
 * number, choosing the operation by exact string match on the operator. Number arithmetic uses the
 * plain double operators, while color arithmetic is handed to the matching ColorExtensions helper.
 * Any other operator string throws CssException naming the operator, formatted with the invariant
 * culture.
 */
using System.Drawing;
using System.Globalization;
using update.Lib.Drawing;

namespace update.Lib.Web.Css
{
    internal static class CssArithmetic
    {
        /// <summary>
        /// Follows IEEE double rules instead of throwing: 1 / 0 gives positive infinity, 0 / 0
        /// gives NaN, and x % 0 gives NaN.
        /// </summary>
        public static double Evaluate(double leftValue, string @operator, double rightValue)
        {
            // Matching is ordinal and exact, so an operator with surrounding spaces such as " + "
            // falls through to the default case and throws.
            switch (@operator)
            {
                case "+":
                    return leftValue + rightValue;
                case "-":
                    return leftValue - rightValue;
                case "*":
                    return leftValue * rightValue;
                case "/":
                    return leftValue / rightValue;
                case "%":
                    return leftValue % rightValue;
                default:
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "Unsupported number operator '{0}'.", @operator));
            }
        }

        public static Color Evaluate(Color leftValue, string @operator, Color rightValue)
        {
            switch (@operator)
            {
                case "+":
                    return ColorExtensions.Add(leftValue, rightValue);
                case "-":
                    return ColorExtensions.Sub(leftValue, rightValue);
                case "*":
                    return ColorExtensions.Mul(leftValue, rightValue);
                case "/":
                    return ColorExtensions.Div(leftValue, rightValue);
                case "%":
                    return ColorExtensions.Mod(leftValue, rightValue);
                default:
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "Unsupported color operator '{0}'.", @operator));
            }
        }

        /// <summary>
        /// In this overload the number must be the right operand.
        /// </summary>
        public static Color Evaluate(Color leftValue, string @operator, double rightValue)
        {
            switch (@operator)
            {
                case "+":
                    return ColorExtensions.Add(leftValue, rightValue);
                case "-":
                    return ColorExtensions.Sub(leftValue, rightValue);
                case "*":
                    return ColorExtensions.Mul(leftValue, rightValue);
                case "/":
                    return ColorExtensions.Div(leftValue, rightValue);
                case "%":
                    return ColorExtensions.Mod(leftValue, rightValue);
                default:
                    throw new CssException(string.Format(CultureInfo.InvariantCulture, "Unsupported color operator '{0}'.", @operator));
            }
        }
    }
}
