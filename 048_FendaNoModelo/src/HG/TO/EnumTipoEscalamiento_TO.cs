/*
 * Two escalation kinds, 1 and 2, each with a Description display text.
 */
using System.ComponentModel;

namespace FendaNo.Modelo.HG.TO
{
    public enum EnumTipoEscalamiento_TO
    {
        [Description("Informativo")]
        Informativo = 1,

        [Description("Para Gestión")]
        Gestionable = 2
    }
}
