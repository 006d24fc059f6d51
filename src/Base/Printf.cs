/*
 * Writes one console line in green or red and then puts back the colour that was set before.
 */
using System;

namespace CloudAuthentication.Base
{
    /// <summary>
    /// 控制台彩色输出
    /// </summary>
    public static class Printf
    {
        /// <summary>
        /// 输出绿色行
        /// </summary>
        /// <param name="line"></param>
        public static void SuccessLine(string line)
        {
            ColorLine(ConsoleColor.Green, line);
        }

        /// <summary>
        /// 输出红色行
        /// </summary>
        /// <param name="line"></param>
        public static void ErrorLine(string line)
        {
            ColorLine(ConsoleColor.Red, line);
        }

        private static void ColorLine(ConsoleColor color, string line)
        {
            // Restoring the saved colour, not the default, keeps whatever colour the console had
            // before the call.
            ConsoleColor old = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(line);
            Console.ForegroundColor = old;
        }
    }
}
