/*
 * Maps an input code to an output code under an alias number through AliasNumeroDetBD, returning
 * an empty string when there is no mapping.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;


namespace EvbeLio.PP.Proceso
{
    public class AliasNumeroDetPrc : BasePrc
    {
        private AliasNumeroDetBD _aliasNumeroDetBD;

        public AliasNumeroDetPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            _aliasNumeroDetBD = new AliasNumeroDetBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposed only when disposing is true; the reference is cleared either way.
                _aliasNumeroDetBD.Dispose();
            }
            _aliasNumeroDetBD = null;
            base.Dispose(disposing);
        }
        public string Homologar(string codAliasNumero, string codEntrada)
        {
            AliasNumeroDet_MFM aliasNumDet = _aliasNumeroDetBD.Seleccionar(codAliasNumero, codEntrada);
            // A missing mapping returns string.Empty instead of null.
            if (aliasNumDet == null)
                return string.Empty;
            return aliasNumDet.CODSALIDA;
        }
    }
}
