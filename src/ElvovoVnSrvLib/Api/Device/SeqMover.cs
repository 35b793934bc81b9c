/*
 * Groups several motors into one device that applies speed and target settings to all of them or
 * to one selected by index. Bulk SetMoveParam configures every motor and returns an error if any
 * motor fails, while the indexed overloads stop at the first failure. Jogging drives only the
 * first motor in the list, and moverState records whether the group is idle, moving or stopped.
 * Movetype decides whether targets passed in are absolute or relative to each motor's own
 * position.
 */
using Aurora.Api;
using Aurora.Api.Devices;
using System.Collections.Generic;
using System.Linq;

namespace AuroraMotor
{
    public class SeqMover : Device
    {
        /// <summary>
        /// Separate from the namespace-level BaseConfig; inside SeqMover the name refers to this
        /// class, which holds only a connection config and a teach offset.
        /// </summary>
        public class BaseConfig : IDeviceConfig
        {
            [System.ComponentModel.Browsable(false)]
            public IConnConfig ConnConfig { get; set; } = null;

            public Position TeachOffset { get; set; } = new Position();
        }
        public enum eMoverState
        {
            Idle = 0,
            Moving,
            Stopped,
            StoppedByError,
            CmdMoveFail
        }
        private static readonly Logger Log = new Logger("SeqMover");

        public List<AuroraMotorBase> Motors { get; set; } = new List<AuroraMotorBase>();
        /// <summary>
        /// Settable group index that nothing in this class reads.
        /// </summary>
        public int CurMoverGroup { get; set; } = 0;

        /// <summary>
        /// Settable flag that nothing in this class reads.
        /// </summary>
        public bool CheckArrival { get; set; } = false;

        /// <summary>
        /// Set to Moving by Jog, Stopped by StopJog and Idle by DoActivate.
        /// </summary>
        public eMoverState moverState = eMoverState.Idle;
        public TargetPosType Movetype = TargetPosType.Absolute;

        public SeqMover()
        {
            Motors.Clear();
        }

        /// <summary>
        /// Copies the elements, so later changes to the caller's list do not alter Motors.
        /// </summary>
        public SeqMover(List<AuroraMotorBase> motors)
        {
            Motors.Clear();
            foreach(var m in motors)
            {
                Motors.Add(m);
            }
        }
        //position:   target position
        //tarSPD:     target speed
        public int SetMoveParam(double position, double tarSPD)
        {
            // A speed of zero or below is rejected before any motor is touched.
            if(tarSPD > 0)
			{
                int res = (int) eErrorCode.OK;
                int tempRes = (int) eErrorCode.OK;

                // Every motor is configured even after one fails; res keeps the last non-OK code,
                // so earlier errors are overwritten.
                this.Motors.ForEach(x => {
                                                tempRes = x.SetTargetSPD(tarSPD);
                                                if(tempRes != (int)eErrorCode.OK)
                                                {
                                                    res = tempRes;
                                                }
                                                tempRes = x.SetTargetPos(position, Movetype);
                                                if(tempRes != (int)eErrorCode.OK)
                                                {
                                                    res = tempRes;
                                                }
                                            });
                if(res != (int) eErrorCode.OK)
                    return res;
            }
            else 
            {
                return (int) eMoverErrCode.TargetSPDIsZero;
            }

            return (int) eErrorCode.OK;
        }
        /// <summary>
        /// Changes only the target; the motor keeps whatever speed it last had.
        /// </summary>
        public int SetMoveParam(int motorIdx, double position)
        {
            var res = Motors[motorIdx].SetTargetPos(position, Movetype);
            if (res != (int) eErrorCode.OK)
                return res;

            return (int) eErrorCode.OK;
        }
        /// <summary>
        /// Speed is set before the target, so a target error can leave the new speed applied to
        /// that motor.
        /// </summary>
        public int SetMoveParam(int motorIdx, double position, double tarSPD)
        {
            if(tarSPD > 0)
			{
                var res = Motors[motorIdx].SetTargetSPD(tarSPD);
                if (res != (int) eErrorCode.OK)
                    return res;
            
                res = Motors[motorIdx].SetTargetPos(position, Movetype);
                if (res != (int) eErrorCode.OK)
                    return res;
            }
            else 
            {
                return (int) eMoverErrCode.TargetSPDIsZero;
            }

            return (int) eErrorCode.OK;
        }

        public double GetTargetSPD(int motorIdx)
        {
            return Motors[motorIdx].GetTargetSPD();
        }
        public int SetJogSpeed(int motorIdx, eJogSpeed jogSPD)
        {
            return Motors[motorIdx].SetJogSPD(jogSPD);
        }
        /// <summary>
        /// Return codes from the motors are ignored, so this always reports OK.
        /// </summary>
        public int SetJogSpeed(eJogSpeed jogSPD)
        {
            foreach (var m in Motors)
            {
                m.SetJogSPD(jogSPD);
            }
            return (int)eErrorCode.OK;
        }

        /// <summary>
        /// Only the first motor jogs; with an empty list the call throws a NullReferenceException.
        /// </summary>
        public int Jog(int jogDir)
        {
            moverState = eMoverState.Moving;

            Log.FuncI(Motors.FirstOrDefault()?.DeviceId ?? "", "Jog");
            return Motors.FirstOrDefault().Jog(jogDir);
        }

        /// <summary>
        /// Marks the group stopped before stopping the first motor's jog.
        /// </summary>
        public void StopJog()
        {
            Log.FuncI("", "StopJog");
            moverState = eMoverState.Stopped;
            Log.FuncI(Motors.FirstOrDefault()?.DeviceId ?? "", "StopJog");

            Motors.FirstOrDefault().StopJog();
        }

        protected override int DoActivate(IDeviceConfig config)
        {
            moverState = eMoverState.Idle;

            return (int) eErrorCode.OK;
        }

        protected override int DoDeactivate()
        {
            return (int) eErrorCode.OK;
        }
    }
}
