// Stand-in for the PWDTK password toolkit (PWDTK_DOTNET451): the members 012's PasswordService calls. Hashing is
// PBKDF2 with HMAC-SHA512 from the framework (Rfc2898DeriveBytes) over the UTF-8 bytes of the password.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace PWDTK_DOTNET451
{
    /// <summary>
    /// A password is checked against the policy rule by rule (length limits, upper case,
    /// non-alphanumeric, digits), and only the first broken rule comes back through the ref
    /// exception. Salts come from the framework's random number generator. Comparing recomputes a
    /// 64-byte hash with the same salt and iterations, returns false on a null or different-length
    /// hash, and compares every byte without stopping early.
    /// </summary>
    public class PasswordPolicyException : Exception
    {
        public PasswordPolicyException(string message) : base(message) { }
    }

    public static class PWDTK
    {
        private const int HashLength = 64;

        public struct PasswordPolicy
        {
            public PasswordPolicy(int upperCaseLength, int nonAlphaLength, int numericLength, int minLength, int maxLength)
            {
                UpperCaseLength = upperCaseLength;
                NonAlphaLength = nonAlphaLength;
                NumericLength = numericLength;
                MinLength = minLength;
                MaxLength = maxLength;
            }

            public int UpperCaseLength { get; }
            public int NonAlphaLength { get; }
            public int NumericLength { get; }
            public int MinLength { get; }
            public int MaxLength { get; }

            public override string ToString() =>
                $"upper>={UpperCaseLength}, non-alphanumeric>={NonAlphaLength}, numeric>={NumericLength}, length {MinLength}..{MaxLength}";
        }

        public static bool TryPasswordPolicyCompliance(string password, PasswordPolicy policy)
        {
            PasswordPolicyException ignored = null;
            return TryPasswordPolicyCompliance(password, policy, ref ignored);
        }

        public static bool TryPasswordPolicyCompliance(string password, PasswordPolicy policy, ref PasswordPolicyException exception)
        {
            string error = null;
            password = password ?? string.Empty;
            if (password.Length < policy.MinLength)
                error = $"Password must be at least {policy.MinLength} characters long";
            else if (password.Length > policy.MaxLength)
                error = $"Password must be at most {policy.MaxLength} characters long";
            else if (password.Count(char.IsUpper) < policy.UpperCaseLength)
                error = $"Password must contain at least {policy.UpperCaseLength} upper case characters";
            else if (password.Count(c => !char.IsLetterOrDigit(c)) < policy.NonAlphaLength)
                error = $"Password must contain at least {policy.NonAlphaLength} non-alphanumeric characters";
            else if (password.Count(char.IsDigit) < policy.NumericLength)
                error = $"Password must contain at least {policy.NumericLength} numeric characters";
            if (error == null)
                return true;
            exception = new PasswordPolicyException(error);
            return false;
        }

        public static byte[] GetRandomSalt(int saltLength)
        {
            var salt = new byte[saltLength];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            return salt;
        }

        public static byte[] PasswordToHash(byte[] salt, string password, int iterations)
        {
            using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, iterations, HashAlgorithmName.SHA512))
                return pbkdf2.GetBytes(HashLength);
        }

        public static bool ComparePasswordToHash(byte[] salt, string password, byte[] hash, int iterations)
        {
            var computed = PasswordToHash(salt, password, iterations);
            if (hash == null || computed.Length != hash.Length)
                return false;
            var diff = 0;
            for (var i = 0; i < hash.Length; i++)
                diff |= computed[i] ^ hash[i];
            return diff == 0;
        }
    }
}
