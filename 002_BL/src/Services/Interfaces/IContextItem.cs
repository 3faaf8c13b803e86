/*
 * Pairs loading a service's state from context with writing it back.
 */
namespace BL.Services.Interfaces;

public interface IContextItem
{
    void LoadFromContext();
    void UpdateContext();
}
