// Does the host's part for two simulated motors: activate, group, home, move, jog.
// Usage: dotnet run --project example -- <target> <speed>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using AuroraMotor;

// Parses a target and speed with invariant culture, then activates, servos on and homes each
// motor, waiting for each to finish homing before starting the next. A SeqMover over both motors
// checks the move parameters, and any nonzero result exits with code 1. Otherwise both motors
// move, are polled every 50 ms until none is moving, and then jog briefly.
double target = double.Parse(args[0], CultureInfo.InvariantCulture);
double speed = double.Parse(args[1], CultureInfo.InvariantCulture);

var motors = new List<AuroraMotorBase> { new MotorMock("X", true), new MotorMock("Y", true) };
foreach (var motor in motors)
{
    motor.Activate(MotorMock.GetMotorConfig());
    motor.ServoOn(true);
    motor.Home();
    while (!motor.IsHomeCompleted())
        Thread.Sleep(50);
}

var mover = new SeqMover(motors);
mover.Activate(new SeqMover.BaseConfig());

int result = mover.SetMoveParam(target, speed);
if (result != 0)
{
    Console.WriteLine($"SetMoveParam refused: {result}");
    return 1;
}

motors.ForEach(m => m.Move());
while (motors.Exists(m => m.IsMoving()))
{
    Thread.Sleep(50);
    // Positions are read on each poll but discarded; only the reads after the loop are printed.
    motors.ForEach(m => m.GetActualPos());
}
motors.ForEach(m => Console.WriteLine($"{m.DeviceId}: {m.GetActualPos():F3}"));

mover.SetJogSpeed(eJogSpeed.M);
// The jog runs for about 500 ms before it stops, and only the first motor's position is reported
// afterward.
mover.Jog(1);
Thread.Sleep(500);
mover.StopJog();
Console.WriteLine($"{motors[0].DeviceId} after jog: {motors[0].GetActualPos():F3}");
return 0;
