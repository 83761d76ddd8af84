/*
 * Wraps an FMContexto, built from the base class's Motor, to read AliasNumeroDet_MFM rows: one row
 * by the pair CODALIASNUMERO and CODENTRADA, or every row sharing a CODALIASNUMERO. The context
 * lives as long as this object and is disposed with it.
 */
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.BD.Contexto;

namespace EvbeLio.FM.BD
{
    public class AliasNumeroDetBD : BaseBD
    {
        private FMContexto _FMContexto;

        public AliasNumeroDetBD(Motor MotorBD)
            : base(MotorBD)
        {
            this._FMContexto = new FMContexto(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _FMContexto.Dispose();
            }

            _FMContexto = null;

            base.Dispose(disposing);
        }

        public AliasNumeroDet_MFM Seleccionar(string codAliasNumero, string codEntrada)
        {
            // Returns null when no row matches both codes.
            return _FMContexto.AliasNumeroDet_MFM.FirstOrDefault(x => x.CODALIASNUMERO == codAliasNumero && x.CODENTRADA == codEntrada);
        }

        public List<AliasNumeroDet_MFM> SeleccionarLista(string codAliasNumero)
        {
            // A code with no rows gives an empty list, not null.
            return _FMContexto.AliasNumeroDet_MFM.Where(x => x.CODALIASNUMERO == codAliasNumero).ToList();
        }
    }
}
