/*
 * Maintains factor records together with the calculation methods linked to each one. Seleccionar
 * copies one matching row and its linked method codes into public properties and sets Existe, and
 * Insertar uses that to refuse a duplicate identifier. Insert, update and delete each run inside a
 * transaction on the inherited Motor; any failure rolls the transaction back and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;


namespace EvbeLio.PE.Proceso
{
    public class FactorPrc : BasePrc
    {
        //Definición de atributos
        private ClasesGeneralesPrc prcClasesGenerales;
        private FactorBD bdFactor;

        //Atributos que se usan para validar la existencia de un factor
        public bool Existe { get; set; }

        // Atributos del DataRow de Factor
        public string CodFactor{ get; set; }
        public string Factor{ get; set; }
        public decimal CodFactorTipo{ get; set; }
        public decimal Orden{ get; set; }
        /// <summary>
        /// Filled by a second query, ObtenerMetodosCalculoXFactor, and only when the factor row
        /// itself is found.
        /// </summary>
        public List<decimal> CodMetodosCalculo { get; set; }

        // Constructor de la clase
        public FactorPrc(Motor motor) : base(motor) 
        {
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdFactor = new FactorBD(motor);
        }

        //Métodos
        public void Seleccionar(string codFactor)
        {
            bdFactor.Seleccionar(codFactor, true);
            //Extrayendo la datasource del objeto bdFactor
            FactorDs.Factor_TPEDataTable dt = (FactorDs.Factor_TPEDataTable)bdFactor.DataSource;

            if (dt.Rows.Count == 1)
            {
                FactorDs.Factor_TPERow dr = (FactorDs.Factor_TPERow)dt.Rows[0];
                CodFactor = dr.CodFactor;
                Factor = dr.Factor;
                CodFactorTipo = dr.CodFactorTipo;
                Orden = dr.Orden;
                CodMetodosCalculo = bdFactor.ObtenerMetodosCalculoXFactor(codFactor);
                Existe = true;
            }
            else
                Existe = false;
        }

        /// <summary>
        /// Null or empty arguments become DBNull.Value, so the data layer receives a database null
        /// instead of an empty string. For example, ("", "Base") sends DBNull for the code and
        /// "Base" for the name.
        /// </summary>
        public IDbCommand CargarFiltro(string codFactor, string factor)
        {
            object pCodFactor = DBNull.Value;
            if (!string.IsNullOrEmpty(codFactor)) pCodFactor = codFactor;

            object pFactor = DBNull.Value;
            if (!string.IsNullOrEmpty(factor)) pFactor = factor;

            return bdFactor.CargarFiltro(pCodFactor, pFactor);
        }

        public void Insertar(string codFactor, string factor, decimal codFactorTipo, decimal orden, List<decimal> codMetodosCalculo)
        {
            // The duplicate check runs before BeginTransaction, so it falls outside the
            // transaction that wraps the insert.
            Seleccionar(codFactor);

            if (Existe)
                throw new ApplicationException("Ya existe un factor con el mismo identificador.");

            try
            {
                Motor.BeginTransaction();

                bdFactor.Insertar(codFactor, factor, codFactorTipo, orden, codMetodosCalculo);

                Motor.CommitTransaction();
            }
            catch (Exception)
            {
                // Rollback is tried only while a transaction is still open, since a failing
                // BeginTransaction leaves nothing to undo; the original exception is then rethrown
                // unchanged.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Unlike Insertar, no existence check is made first.
        /// </summary>
        public void Actualizar(string codFactor, string factor, decimal codFactorTipo, decimal orden, List<decimal> codMetodosCalculo)
        {
            try
            {
                Motor.BeginTransaction();

                bdFactor.Actualizar(codFactor, factor, codFactorTipo, orden, codMetodosCalculo);

                Motor.CommitTransaction();
            }
            catch (Exception)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        public void Eliminar(string codFactor)
        {
            try
            {
                Motor.BeginTransaction();

                bdFactor.Eliminar(codFactor);

                Motor.CommitTransaction();
            }
            catch (Exception)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
        }

        public Dictionary<decimal, string> ObtenerMetodosCalculo()
        {
            var metodosCalculo = bdFactor.ObtenerMetodosCalculo();
            return metodosCalculo;
        }

        /// <summary>
        /// Releases the data-access object, then passes the same flag on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdFactor.Dispose();
            }
            bdFactor = null;

            base.Dispose(disposing);
        }
    }
}
