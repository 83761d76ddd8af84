/*
 * Reads and writes beneficiary rows in the Colsanitas_MPP set and looks up percentage values in
 * ListaValor_MTH, all through one PPContexto built from the base class's Motor. The existence
 * checks and the lookup only read. Inserts and deletes first call Motor.Seguridad.Permiso and then
 * save straight away.
 */
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD.Contexto;
using System;
using System.Linq;
using System.Web;

namespace EvbeLio.PP.BD
{
    public class ColsanitasBD: EVROLIN.HG.BD.BaseBD
    {
        public ColsanitasBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
        }
        PPContexto _BDContexto;
        /// <summary>
        /// The context is created on first use and then reused by every later call on the same
        /// instance.
        /// </summary>
        PPContexto BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new PPContexto(Motor);
                return _BDContexto;
            }
        }
        /// <summary>
        /// Returns true only when a single row matches all three values: holder document, starting
        /// period and beneficiary document.
        /// </summary>
        public bool ExisteBeneficiario(decimal NumdocumentoTitular, DateTime PeriodoInicial, decimal NumDocumento)
        {
            var modelo = BDContexto.Colsanitas_MPP.Where(x => x.NUMDOCUMENTOTITULAR == NumdocumentoTitular && x.PERIODOINICIAL == PeriodoInicial && x.NUMDOCUMENTO == NumDocumento).FirstOrDefault();
            if (modelo != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// This overload matches on the beneficiary document alone, whatever the holder or period.
        /// </summary>
        public bool ExisteBeneficiario(decimal NumDocumento)
        {
            var modelo = BDContexto.Colsanitas_MPP.Where(x => x.NUMDOCUMENTO == NumDocumento).FirstOrDefault();
            if (modelo != null)
                return true;
            else
                return false;
        }

        public void Insertar(Colsanitas_MPP Modelo)
        {
            // The permission check runs before the row is added or saved.
            Motor.Seguridad.Permiso("Colsanitas", "I");
            this.BDContexto.Colsanitas_MPP.Add(Modelo);
            this.BDContexto.SaveChanges();
        }
        public void Borrar(decimal Titular)
        {
            Motor.Seguridad.Permiso("Colsanitas", "D");
            // Removes every row for the holder in one save. If no row matches, nothing is deleted.
            this.BDContexto.Colsanitas_MPP.RemoveRange(this.BDContexto.Colsanitas_MPP.Where(x => x.NUMDOCUMENTOTITULAR == Titular).ToList());
            this.BDContexto.SaveChanges();
        }
        public string ValorPocentaje(string CodlistaValor, string CodCargoNivel, decimal valor)
        {
            // valor chooses the column to return: 2 gives VALOR2, up to 5 gives VALOR5, and any
            // other value, such as 1, gives "0". If no row has a matching list code and VALOR1,
            // the result is null.
            return BDContexto.ListaValor_MTH.Where(x => x.CODLISTAVALOR == CodlistaValor && x.VALOR1 == CodCargoNivel).Select(x => valor.Equals(2) ? x.VALOR2 : valor.Equals(3) ? x.VALOR3 : valor.Equals(4) ? x.VALOR4 : valor.Equals(5) ? x.VALOR5 : "0").FirstOrDefault();
        }

    }
}
