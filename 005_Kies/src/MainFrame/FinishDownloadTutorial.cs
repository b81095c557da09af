/*
 * Declares a parameterless, void-returning callback type that carries no data to handlers.
 */
namespace Kies.MainFrame
{
    public delegate void FinishDownloadTutorial();  
}
