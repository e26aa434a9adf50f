/*
 * Antialiasing levels whose values equal the sample count, so casting one to int gives 1 or 4.
 */
namespace UserInterface.Bridges.Setting
{
    public enum MSAALevel
    {
        Multisample1x = 1,

        Multisample4x = 4,
    }
}
