/*
 * Names a set of process kinds, numbered from zero and ending with None.
 */
namespace Kies.MainFrame
{
    public enum NeedlessProcessEnum
    {
        NewPCStudio = 0,
        PCManagerPlus,
        Melon,
        Dosirak,
        KiesMini,
        SUATool,
        None,
    }

}
