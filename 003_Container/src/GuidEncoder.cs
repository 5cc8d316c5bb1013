/*
 * Packs an install id, license type, megabyte count, app code and version into the first 28
 * characters of a random GUID string, and parses such a string back. Generate writes format
 * version zero. The constructor reads fields by fixed character position and throws on a wrong
 * length, an unsupported version, an unknown license digit or a non-numeric field.
 */
using System;
using Utils;

namespace Container
{
	public class GuidEncoder
	{
		#region GuidEncoderVersion

		public enum GuidEncoderVersion
		{
			Zero,
			One
		}

		#endregion

		string installId = String.Empty;

		LicenseController.LicenseType licenseType = LicenseController.LicenseType.Trial;

		int backupDirectoryMBs = 0;

		int appcode = -1;

		string version = "-1.-1.-1";

		GuidEncoderVersion guidEncoderVer = GuidEncoderVersion.Zero;

		public GuidEncoder(string code)
		{
			// 36 is the length of the hyphenated GUID string Generate returns; the positions below
			// assume installId was exactly three characters.
			if (code.Length == 36)
			{
				int encoderVersion = Int32.Parse(code.Substring(0, 1));

				if (encoderVersion == 0)
					guidEncoderVer = GuidEncoderVersion.Zero;
				else if (encoderVersion == 1)
					guidEncoderVer = GuidEncoderVersion.One;
				else
					throw new NotSupportedException(string.Format("GuidEncoder: unsupported encoder version: {0}", encoderVersion));

				// Version One passes the check above but is rejected here, so only version zero
				// codes construct.
				if (guidEncoderVer == GuidEncoderVersion.Zero)
				{
					installId = code.Substring(1, 3);

					// The digit mapping mirrors the license switch in Generate.
					char licenseTypeChar = code[4];
					switch (licenseTypeChar)
					{
						case '0':
							licenseType = LicenseController.LicenseType.Trial;
							break;
						case '1':
							licenseType = LicenseController.LicenseType.Personal;
							break;
						case '2':
							licenseType = LicenseController.LicenseType.EDU;
							break;
						case '3':
							licenseType = LicenseController.LicenseType.SharewareOnSale;
							break;
						default:
							throw new InvalidOperationException(string.Format("GuidEncoder: invalid license code: {0}", licenseTypeChar));
					}

					// Characters 5 to 15 hold the nine-digit megabyte field, split by two hyphens
					// that sit where a GUID has its own. For example, 12 was written as
					// 000-0000-12 and parses back to 12.
					string backupDirectoryMBsString = code.Substring(5, 11).Replace("-", string.Empty);
					backupDirectoryMBs = Int32.Parse(backupDirectoryMBsString);

					string appcodeString = code.Substring(16, 2);
					appcode = Int32.Parse(appcodeString);

					// Characters 19 to 27 hold the version digits around the hyphen at 23. For
					// example, -0201-0015 gives major 2, minor 1, build 15, and the result is
					// 2.1.15.
					string versionString = code.Substring(19, 9).Replace("-", string.Empty);
					int versionMajor = Int32.Parse(versionString.Substring(0, 2));
					int versionMinor = Int32.Parse(versionString.Substring(2, 2));
					int versionBuild = Int32.Parse(versionString.Substring(4, 4));

					version = string.Format("{0}.{1}.{2}", versionMajor, versionMinor, versionBuild);
				}
				else
					throw new NotSupportedException(string.Format("GuidEncoder: unsupported encoder version: {0}", guidEncoderVer));
			}
			else
			{
				throw new InvalidOperationException(string.Format("GuidEncoder: code is invalid: {0}", code));
			}
		}

		#region Properties

		public GuidEncoderVersion GuidEncoderVer
		{
			get
			{
				return guidEncoderVer;
			}
		}

		public int AppCode
		{
			get
			{
				return appcode;
			}
		}

		public string Version
		{
			get
			{
				return version;
			}
		}

		public string InstallID
		{
			get
			{
				return installId;
			}
		}

		public LicenseController.LicenseType LicenseType
		{
			get
			{
				return licenseType;
			}
		}

		public int BackupDirectoryMBs
		{
			get
			{
				return backupDirectoryMBs;
			}
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Preconditions: installId is exactly three characters, directorySizeMegabytes is 0 to
		/// 999999999, and appType is 0 to 99. The version needs at least three dot-separated
		/// numbers, with major and minor up to two digits and build up to four. Any out-of-range
		/// value makes its field longer, which shifts every later position so the constructor no
		/// longer reads it back.
		/// </summary>
		public static string Generate(GuidEncoderVersion guidEncoderVersion, string installId, LicenseController.LicenseType licenseType, int directorySizeMegabytes, int appType, string version)
		{
			Guid guid = Guid.NewGuid();
			string result = guid.ToString();

			string guidPart = string.Empty;
			switch (guidEncoderVersion)
			{
				case GuidEncoderVersion.Zero:
					guidPart += "0";
					break;
				default:
					throw new NotSupportedException(string.Format("Unsupported encoder version: {0}", guidEncoderVersion));
			}

			guidPart += installId;

			switch (licenseType)
			{
				case LicenseController.LicenseType.Trial:
					guidPart += "0";
					break;
				case LicenseController.LicenseType.Personal:
					guidPart += "1";
					break;
				case LicenseController.LicenseType.EDU:
					guidPart += "2";
					break;
				case LicenseController.LicenseType.SharewareOnSale:
					guidPart += "3";
					break;
				default:
					throw new InvalidOperationException(string.Format("Unknown license type: {0}", licenseType));
			}

			// The custom format places hyphens at string positions 8 and 13, matching a GUID's
			// first two hyphens.
			guidPart += string.Format("{0, 9:000-0000-00}", directorySizeMegabytes);
			guidPart += string.Format("{0, 2:00}", appType);
			string[] strings = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
			guidPart += "-";
			guidPart += string.Format("{0, 2:00}", Int32.Parse(strings[0]));
			guidPart += string.Format("{0, 2:00}", Int32.Parse(strings[1]));
			guidPart += "-";
			guidPart += string.Format("{0, 4:0000}", Int32.Parse(strings[2]));

			// Keeps the last eight characters of the random GUID, restoring the length of 36 and
			// making each generated code different.
			result = guidPart + result.Substring(28);

			return result;
		}

		#endregion
	}
}
