/*
 * Internal three-level password strength scale, declared from weak to strong, with each level's
 * display text drawn from localized resources.
 */
using Commons;
using CommonsUI.Properties;

namespace CommonsUI.TextEditPwdStrength
{
    internal enum PasswordStrength
    {
        [LocalizedDescription("PasswordStrength_WEAK", typeof(Resources))]
        WEAK,
        [LocalizedDescription("PasswordStrength_MEDIUM", typeof(Resources))]
        MEDIUM,
        [LocalizedDescription("PasswordStrength_STRONG", typeof(Resources))]
        STRONG
    }
}
