/*
 * Internal buzzer and recovery logic held as one view model.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IInternalLogicService : IContextItem
{
    InternalLogicViewModel InternalLogic { get; set; }
}
