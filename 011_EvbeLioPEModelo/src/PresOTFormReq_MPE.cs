/*
 * Holds, for one benefit type and procedure type pair, seven string switches: pension,
 * substitution, severance, aid, financial info, representative and ruling. Unlike
 * PresOTFormOnOff_MPE it has no beneficiaries or private-funds switch.
 */
namespace EvbeLio.PE.Modelo
{
    public class PresOTFormReq_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string PENSION { get; set; }
        public string SUSTITUCION { get; set; }
        public string CESANTIA { get; set; }
        public string AUXILIO { get; set; }
        public string INFOFINANCIERA { get; set; }
        public string RPTEXAPODERADO { get; set; }
        public string FALLO { get; set; }

        /// <summary>
        /// A parameterless instance has both codes 0 and all seven flags "N", never null.
        /// </summary>
        public PresOTFormReq_MPE()
        {
            CODTIPOPRESTACION = 0;
            CODTIPOTRAMITE = 0;
            PENSION = "N";
            SUSTITUCION = "N";
            CESANTIA = "N";
            AUXILIO = "N";
            INFOFINANCIERA = "N";
            RPTEXAPODERADO = "N";
            FALLO = "N";
        }

        /// <summary>
        /// Returns codes from the arguments with all seven flags "N", e.g. Default(4, 1) gives
        /// CODTIPOPRESTACION 4 and CODTIPOTRAMITE 1. The flag list repeats the constructor's and
        /// must be kept in step with it.
        /// </summary>
        public static PresOTFormReq_MPE Default(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            return new PresOTFormReq_MPE
            {
                CODTIPOPRESTACION = codTipoPrestacion,
                CODTIPOTRAMITE = codTipoTramite,
                PENSION = "N",
                SUSTITUCION = "N",
                CESANTIA = "N",
                AUXILIO = "N",
                INFOFINANCIERA = "N",
                RPTEXAPODERADO = "N",
                FALLO = "N"
            };
        }
    }
}
