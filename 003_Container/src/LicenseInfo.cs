/*
 * Holds a license type and an install time and derives from them an expiry time and a one-letter
 * tag for log lines, using the period fields of LicenseController.
 */
namespace Container
{
    using System;

    public class LicenseInfo
    {
        /// <summary>
        /// Stores both values as given; nothing is validated here.
        /// </summary>
        public LicenseInfo(
            LicenseController.LicenseType type,
            DateTime installDateTime)
        {
            this.LicenseType = type;
            this.InstallDateTime = installDateTime;
        }

        public LicenseController.LicenseType LicenseType
        {
            get;
            set;
        }

        public DateTime InstallDateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Install time plus the period for the type, for example Personal installed at T gives T
        /// plus 365 days and Trial gives T plus 43200 minutes. Throws InvalidOperationException for
        /// a type value outside the four named members. Same rule as the controller's
        /// GetExpirationDateTime.
        /// </summary>
        public DateTime ExpireDateTime
        {
            get
            {
                if(this.LicenseType == LicenseController.LicenseType.Trial)
                {
                    return
                        this.InstallDateTime
                        + TimeSpan.FromMinutes(LicenseController.TrialPeriodMinutes);
                }
                else if(this.LicenseType == LicenseController.LicenseType.Personal)
                {
                    return
                        this.InstallDateTime
                        + TimeSpan.FromDays(LicenseController.PersonalPeriodDays);
                }
                else if (this.LicenseType == LicenseController.LicenseType.EDU)
                {
                    return
                        this.InstallDateTime
                        + TimeSpan.FromDays(LicenseController.EduPeriodDays);
                }
                else if (this.LicenseType == LicenseController.LicenseType.SharewareOnSale)
                {
                    return
                        this.InstallDateTime
                        + TimeSpan.FromDays(LicenseController.SharewareOnSalePeriodDays);
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Short tag used in trace lines: t, p, e or s for Trial, Personal, EDU and
        /// SharewareOnSale; any other value throws.
        /// </summary>
        public string LoggableName
        {
            get
            {
                if (this.LicenseType == LicenseController.LicenseType.Trial)
                {
                    return "t";
                }
                else if (this.LicenseType == LicenseController.LicenseType.Personal)
                {
                    return "p";
                }
                else if (this.LicenseType == LicenseController.LicenseType.EDU)
                {
                    return "e";
                }
                else if (this.LicenseType == LicenseController.LicenseType.SharewareOnSale)
                {
                    return "s";
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
        }
    }
}
