/*
 * Three value sets (gender, education level and marital status), each with Unknown as its first,
 * zero-valued member.
 */
using System;

namespace AdColony
{
	#region enums
	
	public enum AdMetadataGenderType {
		Unknown, Male, Female
	};

	public enum AdMetadataEducationLevelType {
		Unknown, GradeSchool, SomeHighSchool, HighSchool, SomeCollege, AssociateDegree, BachelorDegree, GraduateDegree
	};

	public enum AdMetadataMaritalStatusType {
		Unknown, Single, Married
	};
	#endregion
}
