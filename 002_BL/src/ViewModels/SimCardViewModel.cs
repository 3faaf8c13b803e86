/*
 * Settings of one SIM card: the GSM mode from DAL.Enums, plus access point, login, password, PIN
 * and PUK as strings.
 */
using DAL.Enums;

namespace BL.ViewModels;

public class SimCardViewModel
{
    public int Id { get; set; }
    public GsmMode GsmMode { get; set; }
    public string Apn { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
    public string Pin { get; set; } = string.Empty;
    public string Puk { get; set; } = string.Empty;
}
