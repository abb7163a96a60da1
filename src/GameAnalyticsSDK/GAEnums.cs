/*
 * Enums for the GameAnalytics SDK: error severity, gender, platform, sign-up platform, progression
 * status and resource flow direction.
 */
namespace GameAnalyticsSDK {

	public enum GAErrorSeverity {
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5
	}

	public enum GAGender {
		Male = 1,
		Female = 2
	}

	public enum GAPlatform {
		None = 0,
		iOS = 1,
		Android = 2
	}

	/// <summary>
	/// Unlike GAPlatform, numbering starts at 0 with no None entry, so equal names here carry
	/// values one lower.
	/// </summary>
	public enum GAPlatformSignUp {
		iOS = 0,
		Android = 1
	}

	public enum GAProgressionStatus {
		Start = 1,
		Complete = 2,
		Fail = 3
	}

	public enum GAResourceFlowType {
		Source = 1,
		Sink = 2
	}
}
