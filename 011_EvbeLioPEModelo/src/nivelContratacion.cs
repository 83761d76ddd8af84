/*
 * Declares an enumeration whose members carry explicit, non-contiguous integer codes, so values
 * convert to and from integers by those numbers rather than by position.
 */
namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Representa las clases de cotizante disponibles
    /// </summary>
    public enum nivelContratacion
    {
        /// <summary>
        /// No member has the value 0, so a default-initialized value of this type matches none of
        /// these names.
        /// </summary>
        Pension_Post_Morten_18_anios = 1,

        Ajuste_Pension_Srevivieente_ley_812 = 4,

        Sustitucion_Benef_Pension_Inv = 5,

        Pension_Vejez = 10,

        Pension_Junilacion = 12,

        Sustitucuin_Pension_Invalidez = 13,

        Sustitcion_Pension_Vejez = 14,

        Sustitucion_Pension_Aportes = 15,

        Pension_Sobrevivientes_Ley812 = 22,

        Pension_Invalidez_Ley100 = 31,

        ension_Post_Mrten_20Anios = 32,

        Indemnizacion_Sustitutiva_Pens_Sbrevivientes = 40,

        Pension_Invalidez = 41,

        Indemn_Susti_Pens_Sbrevivientes = 43,

        Indem_Susti_Pens_Invalidez = 57,

        Pension_Vejez_Ley100 = 62,

        Pens_Apli_Vejez_Invalidez_Ley100 = 68,

        /// <summary>
        /// Changing any number here changes which member an existing integer value converts to.
        /// </summary>
        Pens_Especial_VEjez_Ley797 = 70,

    }
}
