/*
 * Bundles a beneficiary with its Banco_MPE, an account type, an inconsistency flag and an
 * inconsistency text; the alias makes CuentaTipo_MPE refer to CuentaTipo_MPE_TO from another
 * namespace.
 */
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using System.ComponentModel.DataAnnotations;


namespace EvbeLio.PE.Modelo
{
    #region Entidades

    public class PrestacionOTBeneficiario_M
    {
        public PrestacionOTBeneficiario PrestacionOTBeneficiario { get; set; }
        public Banco_MPE Banco { get; set; }
        public CuentaTipo_MPE CuentaTipo { get; set; }

        public bool TieneInconsistencia { get; set; }
        public string Inconsistencia { get; set; }
    }

    #endregion
}
