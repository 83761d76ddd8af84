/*
 * Holds, for one benefit type and procedure type pair, nine string switches for form sections:
 * pension, substitution, severance, aid, beneficiaries, private funds, financial info,
 * representative and ruling. The parameterless constructor and the Default factory both start
 * every switch at "N", so no switch is null after construction.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTFormOnOff_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string PENSION { get; set; }
        public string SUSTITUCION { get; set; }
        public string CESANTIA { get; set; }
        public string AUXILIO { get; set; }
        public string BENEFICIARIOS { get; set; }
        public string FONDOSPRIVADOS { get; set; }
        public string INFOFINANCIERA { get; set; }
        public string RPTEXAPODERADO { get; set; }
        public string FALLO { get; set; }

        /// <summary>
        /// A parameterless instance has both codes 0 and all nine flags "N"; the type codes still
        /// have to be set by the caller.
        /// </summary>
        public PresOTFormOnOff_MPE()
        {
            CODTIPOPRESTACION = 0;
            CODTIPOTRAMITE = 0;
            PENSION = "N";
            SUSTITUCION = "N";
            CESANTIA = "N";
            AUXILIO = "N";
            BENEFICIARIOS = "N";
            FONDOSPRIVADOS = "N";
            INFOFINANCIERA = "N";
            RPTEXAPODERADO = "N";
            FALLO = "N";
        }

        /// <summary>
        /// Builds the same all-"N" state as the constructor but with the given codes, e.g.
        /// Default(3, 7) yields CODTIPOPRESTACION 3, CODTIPOTRAMITE 7 and nine "N" flags. The flags
        /// are listed here again, so a new flag needs adding both here and in the constructor to
        /// keep the two paths equal.
        /// </summary>
        public static PresOTFormOnOff_MPE Default(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            return new PresOTFormOnOff_MPE
            {
                CODTIPOPRESTACION = codTipoPrestacion,
                CODTIPOTRAMITE = codTipoTramite,
                PENSION = "N",
                SUSTITUCION = "N",
                CESANTIA = "N",
                AUXILIO = "N",
                BENEFICIARIOS = "N",
                FONDOSPRIVADOS = "N",
                INFOFINANCIERA = "N",
                RPTEXAPODERADO = "N",
                FALLO = "N"
            };
        }
    }
}
