/*
 * Defines axis, homing and jog speed kinds, plus numeric result codes for motor and mover
 * operations, where OK is zero.
 */
namespace AuroraMotor
{
	public enum eAxisType
	{
		Revolute = 0,
		Prismatic = 1,
	}

	public enum eHomingType
	{
		mode37 = 37
	}

	public enum eJogSpeed
	{
		L = 1,
		M = 2,
		H = 3,
	}

	public enum eMotorErrCode
	{
		OK = 0,

		/// <summary>
		/// Motor codes group by range: 202xx for target position limits and 203xx for target speed.
		/// </summary>
		Motion_TargetPosNLimit = 20200,

		Motion_TargetPosPLimit = 20201,

		Motion_TargetSPDIsZero = 20300
	}

	public enum eMoverErrCode
	{
		/// <summary>
		/// Mover codes use 30xxx and 31xxx ranges, separate from the motor codes.
		/// </summary>
		OK = 0,

		Moving = 30100,

		NotArrived = 30101,

		MoverSeq_Stopped = 30102,

		TargetSPDIsZero = 30300,

		NotActivated = 31000,

		CantChangeMoverGroupByMoving = 31100,

		IncorrectMoveCallByMoverGroup = 31150,

		IncorrectMotorIndex = 31160,

		IncorrectMoverGroup = 31161,

		TargetSPDIsNegative = 31200,

		NoMotors = 31201,

		CantMoveByMoving = 31202,

		MoverSeq_InternalErr = 31300,

		TimeOut = 31310,
	}
}
