/*
 * Reads and writes factor rows in Factor_TPE and the calculation methods linked to each factor in
 * FactorXMetodoCalculo_TPE. One connection, four reusable commands and an adapter over the select
 * command are created up front and shared by every method. Seleccionar loads a factor into the
 * dataset that DataSource exposes. Insertar, Actualizar and Eliminar check a permission first,
 * then write, and record an audit trail built from DataSource's JSON. Actualizar and Eliminar read
 * the row before changing it so the earlier state can be logged. The two Obtener methods open and
 * close the shared connection themselves and read through a data reader.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace EvbeLio.PE.BD
{
    public class FactorBD : BaseBD
    {
        /// <summary>
        /// Holds the "Factor_TPE" table that Seleccionar fills and DataSource returns, so the audit
        /// JSON in the write methods depends on the last Seleccionar call.
        /// </summary>
        private FactorDs dsFactor;
        private IDbConnection cnBD;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;


        /// <summary>
        /// Construye el Objeto Principal de este componente
        /// </summary>
        /// <param name="motor">Contiene todas las propiedades de acceso a BD y lo relacionado con la aplicacion</param>
        public FactorBD(Motor motor) : base(motor)
        {
            dsFactor = new FactorDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so the text and parameters Seleccionar puts on dcSel are
            // what the adapter runs when CargarDatos fills the dataset.
            daDatos = Motor.CrearDataAdapter(dcSel);
        }



        #region Metodos Publicos

        /// <summary>
        ///  Hace el Select de filtrado
        /// </summary>
        /// <param name="codFactor">Código del factor</param>
        /// <param name="aplicaAuditoria">Aplica pista de auditoría</param>
        public void Seleccionar(string codFactor, bool aplicaAuditoria = false)
        {
            Motor.Seguridad.Permiso("Factor", "S");

            // dcSel is reused across calls, so the previous call's parameters are removed before
            // the new one is added.
            dcSel.Parameters.Clear();
            // CrearParam's return value is spliced into the SQL text where the value goes, and it
            // also adds the parameter to dcSel.
            dcSel.CommandText = @"SELECT codfactor, factor, codfactortipo, orden 
                FROM Factor_TPE 
                WHERE codfactor = " + Motor.CrearParam(dcSel, "CodFactor", codFactor);

            Motor.CargarDatos(dsFactor, daDatos, "Factor_TPE");

            // Defaults to false, so Insertar, Actualizar and Eliminar can call Seleccionar
            // internally without writing an extra select trail.
            if (aplicaAuditoria)
            {
                string jsonDespues = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "Factor", "S", jsonDespues);
            }
        }
        /// <summary>
        /// Arma el comando para la carga del filtro
        /// </summary>
        /// <returns>Objeto cmd</returns>
        public IDbCommand CargarFiltro(object codFactor, object factor)
        {
            Motor.Seguridad.Permiso("Factor", "S");

            IDbCommand cmd;
            // A new command whose text starts empty, so the result holds only the conditions, each
            // starting with " AND "; with both arguments DBNull.Value the text stays empty.
            cmd = Motor.CrearCommand(cnBD);
            {
                if (codFactor != DBNull.Value)
                    cmd.CommandText += " AND " + Motor.Sql.DividirParaLike(codFactor.ToString(), "codfactor", cmd);

                if (factor != DBNull.Value)
                    cmd.CommandText += " AND " + Motor.Sql.DividirParaLike(factor.ToString(), "factor", cmd);

                return cmd;
            }

        }
        /// <summary>
        /// Hace el comando insert
        /// </summary>
        /// <param name="codFactor"> Valor del nuevo codigo del factor</param>
        /// <param name="factor"> Valor del nuevo Factor</param>
        /// <param name="codFactorTipo"> Valor del nuevo tipo de factor</param>
        /// <param name="orden"> Valor del nuevo orden</param>
        /// <param name="codMetodosCalculo"> Metodos de calculo del factor</param>
        public void Insertar(string codFactor, string factor, decimal codFactorTipo, decimal orden, List<decimal> codMetodosCalculo)
        {
            Motor.Seguridad.Permiso("Factor", "I");

            dcIns.Parameters.Clear();
            dcIns.CommandText = @"INSERT INTO Factor_TPE (codfactor, factor, codfactortipo, orden)
                                    VALUES(" + Motor.CrearParam(dcIns, "CodFactor", codFactor) + @",
                                    " + Motor.CrearParam(dcIns, "Factor", factor) + @",
                                    " + Motor.CrearParam(dcIns, "CodFactorTipo", codFactorTipo) + @",
                                    " + Motor.CrearParam(dcIns, "Orden", orden) + @")";
            // The factor row is written before its method links, which are keyed by the same
            // codFactor.
            Motor.EjecutarNoQuery(dcIns);

            // Runs after the header insert because EditarDetalle replaces dcIns's text and
            // parameters with the link insert.
            EditarDetalle(codFactor, codMetodosCalculo);

            // Reloads the stored row so the audit JSON reflects what is now in the database.
            Seleccionar(codFactor);

            string jsonDespues = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "Factor", "I", jsonDespues);
        }

        /// <summary>
        /// Hace el comando update
        /// </summary>
        /// <param name="codFactor"> Valor del codigo del factor</param>
        /// <param name="factor"> Valor del Factor</param>
        /// <param name="codFactorTipo"> Valor del tipo de factor</param>
        /// <param name="orden"> Valor del orden</param>
        /// <param name="codMetodosCalculo"> Metodos de calculo del factor</param>
        public void Actualizar(string codFactor, string factor, decimal codFactorTipo, decimal orden, List<decimal> codMetodosCalculo)
        {
            Motor.Seguridad.Permiso("Factor", "U");

            // Loads the current row first so jsonAntes records the state before the update.
            Seleccionar(codFactor);
            string jsonAntes = Motor.Auditoria.SerializarJson(DataSource);

            dcUpd.Parameters.Clear();
            dcUpd.CommandText = @"UPDATE Factor_TPE SET 
                                         factor = " + Motor.CrearParam(dcUpd, "Factor", factor) + @",
                                         codfactortipo = " + Motor.CrearParam(dcUpd, "CodFactorTipo", codFactorTipo) + @",
                                         orden = " + Motor.CrearParam(dcUpd, "Orden", orden) + @" 
                                     WHERE codfactor = " + Motor.CrearParam(dcUpd, "CodFactor", codFactor);
            Motor.EjecutarNoQuery(dcUpd);

            EditarDetalle(codFactor, codMetodosCalculo);

            Seleccionar(codFactor);
            string jsonDespues = Motor.Auditoria.SerializarJson(DataSource);
            // Both snapshots are passed, so the trail holds the row before and after the change.
            Motor.Auditoria.Pista("PE", "Factor", "U", jsonDespues, jsonAntes);
        }



        /// <summary>
        /// Hace el comando delete
        /// </summary>
        /// <param name="codFactor"> Valor del codigo del factor</param>
        public void Eliminar(string codFactor)
        {
            Motor.Seguridad.Permiso("Factor", "D");

            Seleccionar(codFactor);
            string jsonAntes = Motor.Auditoria.SerializarJson(DataSource);

            dcDel.Parameters.Clear();
            // Link rows are deleted first, so no FactorXMetodoCalculo_TPE row is left referring to
            // a code that is removed next.
            dcDel.CommandText = @"DELETE FROM FactorXMetodoCalculo_TPE 
                    WHERE codfactor = " + Motor.CrearParam(dcDel, "CodFactor", codFactor);
            Motor.EjecutarNoQuery(dcDel);

            dcDel.Parameters.Clear();
            dcDel.CommandText = @"DELETE FROM Factor_TPE WHERE codfactor = " + Motor.CrearParam(dcDel, "CodFactor", codFactor);
            Motor.EjecutarNoQuery(dcDel);

            // Only the earlier state is logged, since the row no longer exists after the delete.
            Motor.Auditoria.Pista("PE", "Factor", "D", jsonAntes);
        }

        /// <summary>
        /// Returns every calculation method keyed by its code; a code repeated in the table would
        /// make Add throw.
        /// </summary>
        public Dictionary<decimal, string> ObtenerMetodosCalculo()
        {
            Dictionary<decimal, string> diccionario = new Dictionary<decimal, string>();
            using (IDbCommand dcMetodosCalculo = Motor.CrearCommand(cnBD))
            {
                dcMetodosCalculo.CommandText = "SELECT codmetodocalculo, metodocalculo FROM MetodoCalculo_TPE";
                try
                {
                    // The shared connection is opened here and closed in finally, so it is closed
                    // again whether the read succeeds or throws.
                    cnBD.Open();
                    using (IDataReader drMetodosCalculo = Motor.CrearDataReader(dcMetodosCalculo))
                    {
                        while (drMetodosCalculo.Read())
                            diccionario.Add(drMetodosCalculo.GetDecimal(0), drMetodosCalculo.GetString(1));
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    cnBD.Close();
                }
            }
            return diccionario;
        }

        /// <summary>
        /// Returns the method codes linked to one factor, or an empty list when the factor has
        /// none.
        /// </summary>
        public List<decimal> ObtenerMetodosCalculoXFactor(string codFactor)
        {
            List<decimal> list = new List<decimal>();
            using (IDbCommand dcMetodosCalculo = Motor.CrearCommand(cnBD))
            {
                dcMetodosCalculo.CommandText = "SELECT codmetodocalculo FROM FactorXMetodoCalculo_TPE WHERE codfactor = " + Motor.CrearParam(dcMetodosCalculo, "codFactor", codFactor);
                try
                {
                    cnBD.Open();
                    using (IDataReader drMetodosCalculo = Motor.CrearDataReader(dcMetodosCalculo))
                    {
                        while (drMetodosCalculo.Read())                        
                            list.Add(drMetodosCalculo.GetDecimal(0));                        
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    cnBD.Close();
                }
            }

            return list;
        }

        #endregion

        #region Metodos Privados

        /// <summary>
        /// Replaces a factor's method links: all existing links are deleted, then one row is
        /// inserted per code. For the list {1, 3}, the old links are removed and two rows are
        /// added; an empty list leaves the factor with no links.
        /// </summary>
        private void EditarDetalle(string codFactor, List<decimal> codMetodosCalculo)
        {
            dcDel.Parameters.Clear();
            dcDel.CommandText = @"DELETE FROM FactorXMetodoCalculo_TPE 
                    WHERE codfactor = " + Motor.CrearParam(dcDel, "CodFactor", codFactor);
            Motor.EjecutarNoQuery(dcDel);

            dcIns.Parameters.Clear();
            dcIns.CommandText = @"INSERT INTO FactorXMetodoCalculo_TPE (codfactor, codmetodocalculo)
                                    VALUES(" + Motor.CrearParam(dcIns, "codFactor", codFactor) + @",
                                    " + Motor.CrearParam(dcIns, "codMetodoCalculo") + @")";
            foreach (var codMetodoCalculo in codMetodosCalculo)
            {
                // The same command and parameter are reused, so each pass writes one link row with
                // the current code; a code repeated in the list is inserted once per occurrence.
                Motor.ValorParam(dcIns, "codMetodoCalculo", codMetodoCalculo);
                Motor.EjecutarNoQuery(dcIns);
            }
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// Propiedad DataSource que contiene informacion 
        /// </summary>
        public DataTable
            DataSource
        {
            get
            {

                // Returns the table by name from the dataset that Seleccionar fills.
                return dsFactor.Tables["Factor_TPE"];
            }
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            // Managed objects are disposed only when called from Dispose; the field references are
            // cleared on both paths before the base class runs its own cleanup.
            if (disposing)
            {
                dsFactor.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }

            dsFactor = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            dcDel = null;

            base.Dispose(disposing);
        }

        #endregion
    }
}
