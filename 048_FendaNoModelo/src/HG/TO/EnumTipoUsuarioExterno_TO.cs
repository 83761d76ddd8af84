/*
 * External user kinds 1 and 2, the same codes as PE.PEParticular's EnumTipoUsuarioExterno_TO.
 */
namespace FendaNo.Modelo.HG.TO
{
    public enum EnumTipoUsuarioExterno_TO
    {
        Beneficiario = 1,

        Apoderado = 2
    }
}
