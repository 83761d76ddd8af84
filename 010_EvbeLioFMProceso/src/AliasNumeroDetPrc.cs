using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using System.Collections.Generic;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Process-layer facade over AliasNumeroDetBD, which it owns and disposes.
    /// </summary>
    public class AliasNumeroDetPrc : BasePrc
    {
        // CREACIÓN DE OBJETOS DEL BD
        AliasNumeroDetBD _aliasNumeroDetBD;

        /// <summary>
        /// Se inicializan los objetos de la capa BD
        /// </summary>
        /// <param name="MotorBD"></param>
        public AliasNumeroDetPrc(Motor MotorBD)
            : base(MotorBD)
        {
            //INICIALIZACION DE OJETOS CAPA BD
            _aliasNumeroDetBD = new AliasNumeroDetBD(Motor);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _aliasNumeroDetBD.Dispose();
            }
            _aliasNumeroDetBD = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Homologar: trae el número homologado del alias
        /// </summary>
        /// <param name="codAliasNumero"></param>
        /// <param name="codEntrada"></param>
        /// <returns></returns>
        public string Homologar(string codAliasNumero, string codEntrada)
        {
            // No entry for this alias and input code yields an empty string. So "no mapping" and
            // "mapped to an empty CODSALIDA" look the same to callers.
            AliasNumeroDet_MFM aliaNumDet1 = _aliasNumeroDetBD.Seleccionar(codAliasNumero, codEntrada);
            if (aliaNumDet1 == null) return string.Empty;
            return aliaNumDet1.CODSALIDA;
        }
        public List<AliasNumeroDet_MFM> SeleccionarLista(string codAliasNumero)
        {
            return _aliasNumeroDetBD.SeleccionarLista(codAliasNumero);
        }
    }
}
