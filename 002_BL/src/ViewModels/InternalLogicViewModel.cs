/*
 * Buzzer timing, its trigger sources and two mode flags of the internal logic, as edited. The
 * minimum and maximum buzzer times are carried next to the chosen time.
 */
namespace BL.ViewModels;

public class InternalLogicViewModel
{
    public int MaxBuzzerWorkTime { get; set; }
    public int MinBuzzerWorkTime { get; set; }
    public int BuzzerWorkTime { get; set; }
    public bool IsBuzzerAlwaysOn { get; set; }
    public bool IsBuzzerTriggerBattery { get; set; }
    public bool IsBuzzerTriggerBoardTamper { get; set; }
    public bool IsBuzzerTriggerZoneTamper { get; set; }
    public bool IsBuzzerTriggerTmLed { get; set; }
    public bool IsPowerOnRecoveryMode { get; set; }
    public bool IsTmLedControlMode { get; set; }
}
