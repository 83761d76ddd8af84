using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD.Contexto;
using System;
using System.Linq;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Cargue de la medicina prepagada Famisanar (FAMISANAR_TCL; 017 ImportarFamisanarPrepagadaPrc), como ColsanitasBD lo
    /// hace con COLSANITAS_TCL: existencia del beneficiario, inserción y porcentajes de la lista BENPORCPREG.
    /// </summary>
    public class FamisanarBD : EVROLIN.HG.BD.BaseBD
    {
        public FamisanarBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
        }
        PPContexto _BDContexto;
        PPContexto BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new PPContexto(Motor);
                return _BDContexto;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _BDContexto != null)
                _BDContexto.Dispose();
            _BDContexto = null;
            base.Dispose(disposing);
        }

        public bool ExisteBeneficiario(decimal NumdocumentoTitular, DateTime PeriodoInicial, decimal NumDocumento)
        {
            return BDContexto.Famisanar_MPP.Any(x => x.NUMDOCUMENTOTITULAR == NumdocumentoTitular && x.PERIODOINICIAL == PeriodoInicial && x.NUMDOCUMENTO == NumDocumento);
        }

        public void Insertar(Famisanar_MPP Modelo)
        {
            Motor.Seguridad.Permiso("Famisanar", "I");
            this.BDContexto.Famisanar_MPP.Add(Modelo);
            this.BDContexto.SaveChanges();
        }

        /// <summary>valor elige la columna: 2 VALOR2 ... 5 VALOR5; otro valor "0"; sin fila de la lista, null.</summary>
        public string ValorPocentaje(string CodlistaValor, string CodCargoNivel, decimal valor)
        {
            return BDContexto.ListaValor_MTH.Where(x => x.CODLISTAVALOR == CodlistaValor && x.VALOR1 == CodCargoNivel).Select(x => valor.Equals(2) ? x.VALOR2 : valor.Equals(3) ? x.VALOR3 : valor.Equals(4) ? x.VALOR4 : valor.Equals(5) ? x.VALOR5 : "0").FirstOrDefault();
        }
    }
}
