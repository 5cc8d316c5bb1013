/*
 * Decides whether processing may run by keeping a license type and install time, encrypted, in a
 * config property, and reports the outcome through two events. StartChecking launches a background
 * thread that calls CheckLicense at once and then every licenseCheckingTimeoutMinutes.
 * CheckLicense reads the stored record through GetLicenseInfo, writes a fresh trial record if none
 * exists, computes its expiry and raises ProcessingDisallowed or ProcessingAllowed.
 * SetNewLicenseKey matches a key against the built-in keys, stores a new record and raises
 * ProcessingAllowed directly. The licenseState field keeps ProcessingAllowed from repeating while
 * checks stay valid, a static lock serializes reads and writes of the stored record, and a static
 * flag ends the thread.
 */
namespace Container
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    public class LicenseController
    {
        /// <summary>
        /// Raised from the checking thread when a check passes after the state was Unknown or
        /// Invalid, and from SetNewLicenseKey on whatever thread calls it, so handlers can run on
        /// either thread.
        /// </summary>
        public event EventHandler<LicenseEventArgs> ProcessingAllowed;

        /// <summary>
        /// Raised on the checking thread by every check that finds the license expired, not only
        /// the first, so handlers see it again at each interval while the license stays expired.
        /// </summary>
        public event EventHandler<LicenseEventArgs> ProcessingDisallowed;

        /// <summary>
        /// Each call creates and starts a new thread and overwrites the stored reference, so
        /// StopChecking joins only the most recent thread. Background status means this thread does
        /// not keep the process alive at exit.
        /// </summary>
        public void StartChecking()
        {
            Utils.Logger.Trace("LC.StartChecking begin");
            this.licenseCheckingThread =
                new Thread(() => CheckLicenseThreadRun(this));
            this.licenseCheckingThread.IsBackground = true;
            this.licenseCheckingThread.Start();
            Utils.Logger.Trace("LC.StartChecking end");
        }

        /// <summary>
        /// Sets the shared static flag, blocks until the loop notices it and returns, then clears
        /// the flag so a later StartChecking can run. The wait can last about a second of
        /// Thread.Sleep, or as long as a CheckLicense call already in progress, including the event
        /// handlers it invokes.
        /// </summary>
        public void StopChecking()
        {
            Utils.Logger.Trace("LC.StopChecking begin");

            // Nothing to stop when StartChecking was never called.
            if (this.licenseCheckingThread != null)
            {
                StopLicenseCheckingThread = true;
                Utils.Logger.Trace("LC.StopChecking before join");
                this.licenseCheckingThread.Join();
                // Cleared only after Join returns, because clearing it earlier could let the loop
                // keep running.
                StopLicenseCheckingThread = false;
            }

            Utils.Logger.Trace("LC.StopChecking end");
        }

        /// <summary>
        /// Compares the key case-insensitively with the trial key and then with each key list. On a
        /// match it overwrites the stored record with that type and the current time as install
        /// time, sets the state to Valid and raises ProcessingAllowed. When nothing matches it
        /// returns false and changes no state. A null key throws on ToLower.
        /// </summary>
        public bool SetNewLicenseKey(string decryptedKey)
        {
            var result = false;
            Utils.Logger.Trace("LC.SNLC begin");
            LicenseInfo licenseInfo = null;
            // The trial key is checked first, and when it matches the lists are not searched.
            // Install time becomes now, so entering the trial key starts a new 43200-minute trial.
            if (decryptedKey.ToLower() == this.trialLicenseKey.ToLower())
            {
                licenseInfo = new LicenseInfo(
                    LicenseType.Trial, DateTime.Now);
                result = true;
            }
            else
            {
                // The three lists are searched in order, and each break leaves only its own loop.
                // A key present in more than one list therefore takes the type of the last list
                // that contains it.
                foreach (var personalLicenseKey in this.personalLicenseKeyList)
                {
                    if (personalLicenseKey.ToLower() == decryptedKey.ToLower())
                    {
                        licenseInfo = new LicenseInfo(
                            LicenseType.Personal, DateTime.Now);
                        result = true;
                        break;
                    }
                }
                
                foreach (var eduLicenseKey in this.eduLicenseKeyList)
                {
                    if (eduLicenseKey.ToLower() == decryptedKey.ToLower())
                    {
                        licenseInfo = new LicenseInfo(
                            LicenseType.EDU, DateTime.Now);
                        result = true;
                        break;
                    }
                }

                foreach (var sharewareOnSaleLicenseKey in this.sharewareOnSaleLicenseKeyList)
                {
                    if (sharewareOnSaleLicenseKey.ToLower() == decryptedKey.ToLower())
                    {
                        licenseInfo = new LicenseInfo(
                            LicenseType.SharewareOnSale, DateTime.Now);
                        result = true;
                        break;
                    }
                }
            }

            // Setting Valid here means a later CheckLicense that still finds the license unexpired
            // will not raise ProcessingAllowed a second time.
            if (result)
            {
                SetLicenseInfo(licenseInfo);
                this.licenseState = LicenseState.Valid;
                this.RaiseProcessingAllowed(
                    new LicenseEventArgs
                    {
                        LicenseInfo = licenseInfo
                    });
            }

            Utils.Logger.Trace("LC.SNLC end");
            return result;
        }

        /// <summary>
        /// Returns null when the config property has never been set, which CheckLicense treats as a
        /// first run. Otherwise it decrypts the property with the shared pass phrase, splits it on
        /// the delimiter and parses the type name and install time that SetLicenseInfo wrote. A
        /// value that does not split into a type name and a date makes the indexing, Enum.Parse or
        /// DateTime.Parse throw, and the exception reaches the caller.
        /// </summary>
        public LicenseInfo GetLicenseInfo()
        {
            LicenseInfo licenseInfo = null;

            // Same static lock as SetLicenseInfo, so a read never interleaves with a write of the
            // record.
            lock (LicenseController.propertyLicenseInfoLocker)
            {
                if (ConfigProvider.Instance.SystemProp_IsSet())
                {
                    var encryptedStr = ConfigProvider.Instance.SystemProp;

                    var decryptedStr = Utils.StringCipher.Decrypt(
                        encryptedStr, LicenseController.passPhrase);

                    // RemoveEmptyEntries drops empty pieces; a record written by SetLicenseInfo
                    // splits into the type name at index 0 and the date text at index 1.
                    var strSplitted
                        = decryptedStr.Split(
                            new string[] { this.delimiter},
                            StringSplitOptions.RemoveEmptyEntries);

                    var licenseType
                        = (LicenseType) Enum.Parse(
                            typeof (LicenseType),
                            strSplitted[0]);

                    // Parses with the current culture, matching the culture-dependent text that
                    // SetLicenseInfo produced through the {2} placeholder.
                    var installDateTime = DateTime.Parse(strSplitted[1]);

                    licenseInfo = new LicenseInfo(
                        (LicenseType)Enum.Parse(
                            typeof(LicenseType),
                            strSplitted[0]),
                        installDateTime);
                }
            }

            return licenseInfo;
        }

        /// <summary>
        /// Serializes the record as type name, delimiter, install time text, encrypts it with the
        /// pass phrase and stores it in the config property, replacing any earlier record. Runs
        /// under the same lock as GetLicenseInfo.
        /// </summary>
        private void SetLicenseInfo(LicenseInfo licenseInfo)
        {
            lock (LicenseController.propertyLicenseInfoLocker)
            {
                var str
                    = string.Format(
                        "{0}{1}{2}",
                        licenseInfo.LicenseType.ToString(),
                        this.delimiter,
                        licenseInfo.InstallDateTime);

                var encryptedStr = Utils.StringCipher.Encrypt(
                    str, LicenseController.passPhrase);

                ConfigProvider.Instance.SystemProp = encryptedStr;

                Utils.Logger.Trace("LC.SLI installed {0}:{1}",
                    licenseInfo.LoggableName,
                    licenseInfo.InstallDateTime);
            }
        }

        /// <summary>
        /// The first check runs immediately because nextCheckingTime starts one second in the past.
        /// After each check the next is scheduled licenseCheckingTimeoutMinutes later (240 minutes,
        /// so every four hours), and in between the loop sleeps one second at a time, so the stop
        /// flag is seen within about a second. The method is static and receives the controller,
        /// while the stop flag is a static field shared by all instances.
        /// </summary>
        private static void CheckLicenseThreadRun(LicenseController licenseController)
        {
            Utils.Logger.Trace("LC.CLThreadRun thread begin");

            var nextCheckingTime = DateTime.Now - TimeSpan.FromSeconds(1.0);

            while (!LicenseController.StopLicenseCheckingThread)
            {
                // Any exception from a check is logged and the loop continues. Because the throw
                // happens before nextCheckingTime is advanced, the check is attempted again on the
                // very next pass.
                try
                {
                    if(nextCheckingTime < DateTime.Now)
                    {
                        Utils.Logger.Trace("LC.CLThreadRun checking begin");
                        licenseController.CheckLicense();
                        nextCheckingTime = DateTime.Now
                            + TimeSpan.FromMinutes(
                                licenseController.licenseCheckingTimeoutMinutes);
                        Utils.Logger.Trace("LC.CLThreadRun checking end");
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                }
                catch(Exception ex)
                {
                    Utils.Logger.Error(
                        "LC.CLThreadRun exception: {0}",
                        ex.Message);

                    Utils.Logger.Error(
                        "LC.CLThreadRun {0}",
                        ex.StackTrace);
                }
            }

            Utils.Logger.Trace("LC.CLThreadRun thread end");
        }

        /// <summary>
        /// Loads the stored record, or on first run creates a trial record dated now and stores it,
        /// then computes expiry and updates licenseState, raising events as it goes. Example: a
        /// trial installed at time T expires at T plus 43200 minutes, which is 30 days; a check
        /// after that sets Invalid and raises ProcessingDisallowed.
        /// </summary>
        private void CheckLicense()
        {
            Utils.Logger.Trace("LC.CL begin");

            // Retrieve the license information.
            var licenseInfo = this.GetLicenseInfo();
            var now = DateTime.Now;
            
            // If there is no license information then
            // it is a first run then setup trial license.
            // Otherwise it is a checking run
            if (licenseInfo == null)
            {
                licenseInfo = new LicenseInfo(
                    LicenseType.Trial,
                    DateTime.Now);

                Utils.Logger.Trace(
                    "LC.CL: No system prop; setting n: {0} idt: {1}",
                    licenseInfo.LoggableName,
                    licenseInfo.InstallDateTime);

                this.SetLicenseInfo(licenseInfo);
            }
            else
            {
                Utils.Logger.Trace(
                    "LC.CL: System prop n: {0} idt: {1}",
                    licenseInfo.LoggableName,
                    licenseInfo.InstallDateTime);
            }

            // Get license expiration datetime.
            var expirationDateTime = this.GetExpirationDateTime(licenseInfo);
            Utils.Logger.Trace("LC.CL: System prop {0}", expirationDateTime);

            // Compared with a fresh DateTime.Now; an expiry equal to now still counts as valid.
            if( expirationDateTime < DateTime.Now)
            {
                Utils.Logger.Trace("LC.CL: Mod prop rejected.");
                // Disallowed is raised on every expired check, whereas Allowed below is raised
                // only on a change of state.
                this.licenseState = LicenseState.Invalid;
                this.RaiseProcessingDisallowed(licenseInfo);
            }
            else
            {
                // Only a change from Unknown (the first check) or from Invalid raises
                // ProcessingAllowed, so consumers receive one Allowed per transition to valid.
                if (this.licenseState== LicenseState.Unknown
                    || this.licenseState == LicenseState.Invalid)
                {
                    this.licenseState = LicenseState.Valid;
                    this.RaiseProcessingAllowed(
                        new LicenseEventArgs
                        {
                            LicenseInfo = licenseInfo
                        });
                }
                else
                {
                    Utils.Logger.Trace(
                        "LC.CheckLicense do not raise ProcessingAllowed since it has been already called");
                }
            }

            Utils.Logger.Trace("LC.CheckLicense end");
        }

        /// <summary>
        /// Copies the delegate into a local before the null test, so a handler removed on another
        /// thread between the test and the call cannot lead to invoking null.
        /// </summary>
        private void RaiseProcessingDisallowed(LicenseInfo licenseInfo)
        {
            Utils.Logger.Trace("LC.RaiseProcessingDisallowed");
            var handler = this.ProcessingDisallowed;
            if (handler != null)
            {
                var ea = new LicenseEventArgs();
                ea.LicenseInfo = licenseInfo;
                handler(this, ea);
            }
        }

        /// <summary>
        /// Same pattern as above, but passes the caller's event args through unchanged.
        /// </summary>
        private void RaiseProcessingAllowed(LicenseEventArgs e)
        {
            Utils.Logger.Trace("LC.RaiseProcessingAllowed");
            var handler = this.ProcessingAllowed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Adds the period for the type to the install time: Trial 43200 minutes (30 days),
        /// Personal and EDU 365 days, SharewareOnSale 36500 days. Mirrors
        /// LicenseInfo.ExpireDateTime, and both read the same static periods.
        /// </summary>
        private DateTime GetExpirationDateTime(LicenseInfo licenseInfo)
        {
            if (licenseInfo.LicenseType == LicenseType.Trial)
            {
                return
                    licenseInfo.InstallDateTime
                    + TimeSpan.FromMinutes(TrialPeriodMinutes);
            }
            else if (licenseInfo.LicenseType == LicenseType.Personal)
            {
                return
                    licenseInfo.InstallDateTime
                    + TimeSpan.FromDays(PersonalPeriodDays);
            }
            else if (licenseInfo.LicenseType == LicenseType.EDU)
            {
                return
                    licenseInfo.InstallDateTime
                    + TimeSpan.FromDays(EduPeriodDays);
            }
            else if (licenseInfo.LicenseType == LicenseType.SharewareOnSale)
            {
                return
                    licenseInfo.InstallDateTime
                    + TimeSpan.FromDays(SharewareOnSalePeriodDays);
            }
            else
            {
                // Reached only for a LicenseType value outside the four named members, such as an
                // integer cast to the enum.
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Member names are the text SetLicenseInfo stores and GetLicenseInfo parses back, so
        /// renaming a member makes records already stored fail to parse.
        /// </summary>
        public enum LicenseType
        {
            Trial,
            Personal,
            EDU,
            SharewareOnSale
        };

        /// <summary>
        /// Public mutable statics read at every expiry calculation in this class and in
        /// LicenseInfo; changing one moves the expiry of every stored record of that type.
        /// </summary>
        public static int TrialPeriodMinutes = 43200;
        public static int PersonalPeriodDays = 365;
        public static int EduPeriodDays = 365;
        public static int SharewareOnSalePeriodDays = 36500;

        /// <summary>
        /// Unknown until the first check; decides whether a passing check raises ProcessingAllowed
        /// again.
        /// </summary>
        private enum LicenseState
        {
            Unknown,
            Invalid,
            Valid
        };

        /// <summary>
        /// Key used both to encrypt and to decrypt the stored record; changing it makes a record
        /// already stored unreadable.
        /// </summary>
        private static string passPhrase
            = "TalviNor001";

        /// <summary>
        /// Compared case-insensitively in SetNewLicenseKey; a match gives a Personal license.
        /// </summary>
        private List<string> personalLicenseKeyList =
            new List<string>(
                new[]
                {
                    "06c9fdaa-e344-403e-baf8-f672e8ac55f8",
                    "ad90d08c-3a71-46ec-8c99-80ce01b568d8",
                    "a83c00b4-e71e-4edc-b085-092798981de5",
                    "6c4f631b-50ea-4367-81fe-236eb526baa7",
                    "1ab6d54f-29f4-4e58-9a8d-73d0ffda5763",
                    "86174038-0d8f-420d-af8e-bc47507a3954",
                    "32ae6c83-31f2-456e-a357-ecf74d4e8dac",
                    "b5477d98-0456-4e58-958f-9ff4934311e3",
                    "4afe1277-64dc-4549-8be4-149a4742b7ae",
                    "e99f4d08-d7d2-4a87-8871-6f50459cd2a8",
                    "6c7fa866-f12b-4a5a-beb6-dcb136624b6b",
                    "51f4c040-2ebc-4de5-b437-2dc9b635a8ce",
                    "5e959aa2-7178-40fc-ae12-beca4b3239d4",
                    "2d220e36-4339-48cf-85d7-38698cf4b371",
                    "7df1401f-d1d3-4511-b7e4-8d31e0314989",
                    "830becd1-af1d-406d-a919-215f8fe2fa55",
                    "4c53b26b-1ff2-4dee-88d6-88d86575efa8",
                    "ae965bee-524a-4ff9-8cbe-b25456273151",
                    "3be4c7d6-ac2e-4e68-ae7a-ff63b2f8b811",
                    "415ce6d1-92c4-48f5-ad2f-40dce3f24b01",
                    "f3ae6668-0585-4690-8219-4c2f4befaa29",
                    "f520e54f-3d61-4479-95d2-c7070e26b732",
                    "ab69f9fc-44b2-40e7-92de-763a855b2c8b",
                    "0fe25f92-4d26-4305-a8f5-c408cb88e58e",
                    "4981057a-28e0-463f-82de-2d017e375636",
                    "bf7490fa-3325-4aed-852b-e87222c827b0",
                    "bcba9d1a-8bec-4e5b-9dc8-40410a9f040c",
                    "697aabcc-73a8-4000-89dc-b184c2dbdd90",
                    "793518e1-b778-4750-add7-0902f5b8cf82",
                    "32d900cc-bab6-4fa2-991f-f3364c39ac89",
                    "774c62d2-202b-4b83-8dc0-34cae15fa461",
                    "81ef69c5-deb7-4202-8f22-14934f3e3091",
                    "7e2bb526-959e-4c73-8cb2-10f9e961b49f",
                    "45674fdd-cbbc-4e1e-bf8a-b4b3183fa085",
                    "62c2cf51-779e-4180-b83f-7c75ce35c4ff",
                    "55d9149c-e055-4f66-b5d1-f7f4b061f4ed",
                    "3a4f3106-47c5-4c64-8509-95f4ebe35eab",
                    "ae14a579-99b3-4d5e-8713-6a81acaa91a0",
                    "68b8b7e4-cbfc-46fe-b530-ebd79938d178",
                    "466bc7a5-c160-4e98-817f-5655125e5d20",
                    "06f169de-7ad7-451d-b974-4b423648b889",
                    "dd74c622-cebd-48d2-9ee8-a29513ed0228",
                    "53b04f53-d6f3-4f1f-bbed-cf22cfabb7f5",
                    "c110aa23-7365-4f2e-936e-1c8373336199",
                    "c60738ec-759a-4565-8be3-fba190a7e107",
                    "fda2ee49-ec09-4996-a8d6-e01b7a3f5f09",
                    "529cd3ed-f991-49b2-b1c1-772823bd43e2",
                    "bb833c4a-7275-47e8-922c-6d9398cae714",
                    "d2740694-e63c-4787-954c-67d66a56ab49",
                    "f35f4a28-cd57-4aec-9e7a-2b2f8d1948a9",
                    "2e98a51d-6634-4678-b9ae-69773978a687",
                });

        /// <summary>
        /// A match in SetNewLicenseKey gives an EDU license.
        /// </summary>
        private List<string> eduLicenseKeyList =
            new List<string>(
                new[]
                {
                    "8cabd0a7-b15a-44a0-a30d-05327c88e352",
                    "b419e36e-b7ee-4ade-bc17-1dfd98fbc4b6",
                    "38c0d3e0-2005-4181-8cd8-5fccaad2d856",
                    "20532d09-ace6-4b0e-a290-bfc3df879e09",
                    "3c4beed3-ad48-4e4e-9eca-5b7d0681d902",
                    "036d7574-124f-4050-b5a6-5c84619efa5c",
                    "b4ca56ee-47c2-4c5e-b063-a6c72e52e2b6",
                    "33f8e5a5-d237-4f7d-8b47-9eb4115f8263",
                    "341ee441-8d0d-482e-8e04-c6a7bb727a93",
                    "f2df5a94-02c9-41aa-bbf5-9e7a46170c38",
                    "e40748bb-f7da-4072-88b9-7eb6800f04db",
                    "68d205c7-9029-4d06-8387-afe7c5475721",
                    "e7914fc3-153d-4a80-a34e-32221f572c2a",
                    "ea9864c5-a0a7-495b-8259-aed57fb133da",
                    "0f86a68e-0d6a-47a6-b2d2-e5e2865c4020",
                    "fb940934-d206-4bab-b5c8-c907dc3bad89",
                    "ad63b8d2-5951-4ac6-9b94-41b7058f33e6",
                    "6b66d305-b9ba-4b79-a3ba-cb8ef8320c0c",
                    "e6359173-df53-42df-b8d0-d0eea85b97b6",
                    "b45f3926-8399-4057-8da0-5fca5b1bb5fe",
                    "13fcc43c-726e-4f32-b771-8ba669b1c41f",
                    "b41a92aa-773a-46ff-acfe-0a2db88f8055",
                    "1abf4e42-e72e-4b19-ac1d-67b880283f72",
                    "d8251cba-971f-432f-9226-a61f59611e5d",
                    "ea6875c4-e8e8-48e9-a656-f46d27747675",
                    "651bbee1-26f7-4b89-b827-d85e3cce31a0",
                    "40beed66-98e4-4ceb-8cb7-13a64b0e4236",
                    "794b84bf-afe5-43e0-afe8-070f9ae18327",
                    "82836a28-c468-4336-bfc8-89ce00eb68d3",
                    "54de4c33-7d16-4c69-9901-49e8f29f129f",
                    "4a67150f-2ca8-452c-ba69-d91099c1b31f",
                    "75c82f36-d99e-4f9b-9014-0d629404fc8a",
                    "cf61b919-5242-498b-9b06-f7363a7f7865",
                    "d62c6b4b-e5ee-4f3f-b13d-f65e45a9ec12",
                    "2bc70157-bbe5-4fec-9898-df2da629c01b",
                    "a9a0ddb5-13d4-481a-95e1-5660bddec815",
                    "e04e37aa-031f-45db-a14b-3ab68474b334",
                    "857341c0-7862-48ff-b053-d24db434b705",
                    "04bbddce-6f77-460b-89da-6bbbe9203b58",
                    "0abfbb7e-0873-4318-9cee-20944c9a288b",
                    "473fe31c-3080-49e3-a9b5-a3106ab53439",
                    "37e9a23c-e6f3-4561-b374-51f3789cee42",
                    "3394db9c-a153-4ee3-ae60-12b15546573d",
                    "de3b84f1-f683-4ced-bc41-0c35ca86d5a9",
                    "1d905bea-f33b-4142-a567-d01b2607e89d",
                    "da23f9a0-8219-4811-922c-9f9590e96a74",
                    "24a61003-ede3-437a-b1f6-4670f216b77d",
                    "0a8273d9-9db5-4371-b6b6-6df260d6fb84",
                    "77e29452-f557-4922-8f08-3274ae72efeb",
                    "5449a7fa-d9f6-47d8-80d0-e7e3e967d388",
                });

        /// <summary>
        /// A match in SetNewLicenseKey gives a SharewareOnSale license.
        /// </summary>
        private List<string> sharewareOnSaleLicenseKeyList =
            new List<string>(
                new[]
                {
                    "407a1fc7-3513-4e9c-b555-7ffe8673e766",
                    "82b8f67f-ff4c-4e07-9c0c-32570ec186e4",
                    "bf123ab5-ae28-4d32-9c9b-9a88662fd2f2",
                });

        /// <summary>
        /// Checked before the lists; a match gives a Trial record whose install time is reset to
        /// now.
        /// </summary>
        private string trialLicenseKey
            = "431faacb-a44b-462b-ad57-50367bbf1588";

        /// <summary>
        /// Separator between type name and date in the stored text; it must not occur inside either
        /// part, and changing it makes existing records unreadable.
        /// </summary>
        private string delimiter
            = "94gUyrt";

        /// <summary>
        /// Minutes between checks on the background thread.
        /// </summary>
        private int licenseCheckingTimeoutMinutes = 240;

        private LicenseState licenseState = LicenseState.Unknown;

        private Thread licenseCheckingThread = null;

        /// <summary>
        /// Static, so setting it signals the checking threads of all controller instances, not only
        /// this one.
        /// </summary>
        private static bool StopLicenseCheckingThread = false;

        /// <summary>
        /// Static, so access to the stored record is serialized across all instances.
        /// </summary>
        private static object
            propertyLicenseInfoLocker = new object();
    }
}
