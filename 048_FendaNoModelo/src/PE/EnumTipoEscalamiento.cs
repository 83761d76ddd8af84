/*
 * Escalation kinds 1 and 2, with the same codes and Description texts as HG.TO's
 * EnumTipoEscalamiento_TO.
 */
using System.ComponentModel;

namespace FendaNo.Modelo.PE
{
    public enum EnumTipoEscalamiento
    {
        [Description("Informativo")]
        Informativo = 1,

        [Description("Para Gestión")]
        Gestionable = 2
    }
}
