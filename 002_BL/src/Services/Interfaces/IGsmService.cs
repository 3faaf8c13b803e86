/*
 * GSM settings, including SIM cards, held as one view model.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IGsmService : IContextItem
{
    GsmViewModel Config { get; set; }
}
