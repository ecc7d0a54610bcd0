/*
 * Lowercase enums describing a user's connection, gender, education, ethnicity, sexual orientation
 * and marital status. Each is numbered implicitly from 0 in declaration order.
 */
namespace SponsorPay
{
    public enum SPUserConnection
    {
        wifi,
        /// <summary>
        /// three_g uses a word prefix because an identifier cannot start with a digit.
        /// </summary>
        three_g,
    }

    public enum SPUserGender
    {
        male,
        female,
        other,
    }

    public enum SPUserEducation
    {
        other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
    }

    public enum SPUserEthnicity
    {
        asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
        other,
    }

    public enum SPUserSexualOrientation
    {
        straight,
		bisexual,
		gay,
		unknown
    }

    public enum SPUserMaritalStatus
    {
        single,
		relationship,
		married,
		divorced,
        engaged
    }
}
