/*
 * Reads and writes the single loss-percentage value kept for an economic benefit through
 * PorcentajePerdidaBD; Seleccionar loads the value into the public properties and sets Existe.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    public class PorcentajePerdidaPrc : IDisposable
    {
        private Motor motor;
        private ClasesGeneralesPrc prcClasesGenerales;
        private PorcentajePerdidaBD bdPorcentajePerdida;

        public Boolean Existe { get; set; }
        public decimal CodPrestacionEconomica { get; set; }
        public decimal Valor { get; set; }

        public PorcentajePerdidaPrc(Motor motor)
        {
            this.motor = motor;
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdPorcentajePerdida = new PorcentajePerdidaBD(motor);
        }

        /// <summary>
        /// Loads the rows for the benefit. CodPrestacionEconomica and Valor are set, and Existe is
        /// true, only when exactly one row comes back. With zero or several rows, Existe is false
        /// and the two properties keep their previous values.
        /// </summary>
        public void Seleccionar(decimal codPrestacionEconomica)
        {
            bdPorcentajePerdida.Seleccionar(codPrestacionEconomica, true);

            PorcentajePerdidaDs.PorcentajePerdida_TPEDataTable planesTable = (PorcentajePerdidaDs.PorcentajePerdida_TPEDataTable)bdPorcentajePerdida.DataSource;

            if (planesTable.Rows.Count == 1)
            {
                PorcentajePerdidaDs.PorcentajePerdida_TPERow fila1 = (PorcentajePerdidaDs.PorcentajePerdida_TPERow)planesTable.Rows[0];
                CodPrestacionEconomica = fila1.CodPrestacionEconomica;
                Valor = fila1.Valor;
                Existe = true;
            }
            else
                Existe = false;
        }

        public void Insertar(decimal codPrestacionEconomica, decimal valor)
        {
            bdPorcentajePerdida.Insertar(codPrestacionEconomica, valor);
        }

        public void Actualizar(decimal codPrestacionEconomica, decimal valor)
        {
            bdPorcentajePerdida.Actualizar(codPrestacionEconomica, valor);
        }

        /// <summary>
        /// Disposes the data-access object on an explicit dispose and clears the reference in both
        /// cases; the public Dispose() always passes true.
        /// </summary>
        protected void Dispose(Boolean disposing)
        {
            if (disposing) 
            {
                bdPorcentajePerdida.Dispose();
            }
            bdPorcentajePerdida = null;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
