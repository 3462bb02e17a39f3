using System.Linq;

namespace CommonsUI.TextEditPwdStrength
{
    /// <summary>
    /// Rates a password by its length and by how many kinds of characters (lower case, upper case,
    /// digits, others) it mixes.
    /// </summary>
    internal static class PwdStrengthCalculator
    {
        public static PasswordStrength GetPasswordStrength(object value)
        {
            var password = value?.ToString() ?? string.Empty;
            var kinds = new[] { password.Any(char.IsLower), password.Any(char.IsUpper), password.Any(char.IsDigit), password.Any(c => !char.IsLetterOrDigit(c)) }.Count(x => x);
            if (password.Length >= 10 && kinds >= 3) return PasswordStrength.STRONG;
            if (password.Length >= 8 && kinds >= 2) return PasswordStrength.MEDIUM;
            return PasswordStrength.WEAK;
        }
    }
}
