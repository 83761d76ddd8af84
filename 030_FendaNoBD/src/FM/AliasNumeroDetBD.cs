/*
 * Looks up alias number detail rows by alias code and entry code in the FM context taken from
 * Motor.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
namespace FendaNo.BD.FM
{
    public class AliasNumeroDetBD : BaseBD
    {
        private readonly FMContexto _FMContexto;

        public AliasNumeroDetBD(Motor motor) : base(motor)
        {
            _FMContexto = motor.FMContexto;
        }

        /// <summary>
        /// Runs synchronously and needs both codes to match; returns null when no row matches.
        /// </summary>
        public AliasNumeroDet_MFM Seleccionar(string codAliasNumero, string codEntrada)
        {
            return _FMContexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero &&
                                                                     x.CODENTRADA == codEntrada);
        }
    }
}
