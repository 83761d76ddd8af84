/*
 * Keeps one ContratoBD for the object's lifetime and uses it for updates, existence checks, grid
 * commands and attachments. Seleccionar, ObtenerAcumuladoContrato, Insertar and Eliminar each
 * create their own ContratoBD. Seleccionar copies a single contract row into the public properties
 * and sets Existe, so those properties mean something only after that call. Archivos holds data
 * only after CargarArchivos has run. A DataView extension at the end maps view rows onto objects
 * by matching column names to property names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.BS;

namespace EvbeLio.BS.Proceso
{
    public class ContratoPrc : BasePrc
    {

        /// <summary>
        /// Long-lived data-access object created in the constructor. Dispose sets it to null, after
        /// which the methods that forward to it can no longer be used.
        /// </summary>
        private ContratoBD bdContrato;

        public System.Data.DataView Filtro { get; set; }

        public System.Data.DataView Archivos { get; set; }
        /// <summary>
        /// Set by Seleccionar: true only when exactly one row came back.
        /// </summary>
        public bool Existe { get; set; }
        public decimal CodContrato { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string TipoNovedad { get; set; }
        public string EstadoContractual { get; set; }
        public string NumeroContrato { get; set; }
        public object FechaInicio { get; set; }
        public object FechaFinal { get; set; }
        public double ValorContrato { get; set; }
        public double ValorEjecutado { get; set; }
        public double Saldo { get; set; }
        public decimal ContratoInicial { get; set; }
        public decimal CodNivel { get; set; }





        public ContratoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdContrato = new ContratoBD(MotorBD);
        }



        /// <summary>
        /// With disposing true the field's ContratoBD is disposed. In both cases the reference is
        /// cleared before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdContrato.Dispose();
            }
            bdContrato = null;
            base.Dispose(disposing);
        }



        public void Seleccionar(decimal codContrato, decimal codNivel)
        {
            // This local ContratoBD hides the field, so the lookup does not touch the long-lived
            // instance.
            using (ContratoBD bdContrato = new ContratoBD(Motor))
            {
                bdContrato.Seleccionar(codContrato, codNivel);
                EvbeLio.BS.BD.ContratoDs.ContratoG_TBSDataTable dtContrato = (EvbeLio.BS.BD.ContratoDs.ContratoG_TBSDataTable)bdContrato.DataSource;
                // Only a single matching row fills the properties. Zero or several rows leave them
                // as they were and just set Existe to false.
                if (dtContrato.Rows.Count == 1)
                {
                    EvbeLio.BS.BD.ContratoDs.ContratoG_TBSRow drContrato = (EvbeLio.BS.BD.ContratoDs.ContratoG_TBSRow)dtContrato.Rows[0];
                    CodContrato = drContrato.CodContrato;
                    CodEntidad = drContrato.CodTercero;
                    Entidad = drContrato.Tercero;
                    TipoNovedad = drContrato.TipoNovedad;
                    EstadoContractual = drContrato.EstadoContractual;
                    NumeroContrato = drContrato.NumeroContrato;
                    FechaInicio = drContrato.FechaInicial;
                    FechaFinal = drContrato.FechaFinal;
                    CodNivel = (decimal)drContrato.CodNivel;
                    // Nullable amounts are copied only when present. A null column leaves the
                    // property at its previous value, e.g. 0 on a fresh object, or the last
                    // contract's value after an earlier Seleccionar.
                    if (!drContrato.IsValorContratoNull()) ValorContrato = drContrato.ValorContrato;
                    if (!drContrato.IsValorEjecutadoNull()) ValorEjecutado = drContrato.ValorEjecutado;
                    if (!drContrato.IsSaldoNull()) Saldo = drContrato.Saldo;
                    if (!drContrato.IsContratoInicialNull()) ContratoInicial = (decimal)drContrato.ContratoInicial;
                    Existe = true;
                }
                else
                    Existe = false;
            }
        }

        public string ObtenerAcumuladoContrato(decimal codContrato, decimal codNivel)
        {
            using (ContratoBD bdContrato = new ContratoBD(Motor))
            {
                return bdContrato.ObtenerAcumuladoContrato(codContrato, codNivel);
            }
        }

        /// <summary>
        /// Inserts through a short-lived ContratoBD, while Actualizar below uses the field. Both
        /// forward the same thirteen values in the same order.
        /// </summary>
        public void Insertar(decimal CodContrato, string CodEntidad, string Entidad, string TipoNovedad, string EstadoContractual, string NumeroContrato, object FechaInicial, object FechaFinal, object ValorContrato, object ValorEjecutado, object Saldo, object ContratoInicial, object CodNivel)
        {
            using (ContratoBD bdContrato = new ContratoBD(Motor))
            {
                bdContrato.Insertar(CodContrato, CodEntidad, Entidad, TipoNovedad, EstadoContractual, NumeroContrato, FechaInicial, FechaFinal, ValorContrato, ValorEjecutado, Saldo, ContratoInicial, CodNivel);
            }

        }

        public void Actualizar(decimal CodContrato, string CodEntidad, string Entidad, string TipoNovedad, string EstadoContractual, string NumeroContrato, object FechaInicial, object FechaFinal, object ValorContrato, object ValorEjecutado, object Saldo, object ContratoInicial, object CodNivel)
        {
            bdContrato.Actualizar(CodContrato, CodEntidad, Entidad, TipoNovedad, EstadoContractual, NumeroContrato, FechaInicial, FechaFinal, ValorContrato, ValorEjecutado, Saldo, ContratoInicial, CodNivel);
        }

        public void ActualizarNombreEntidad(decimal CodEntidad, string Entidad, decimal CodNivel)
        {
            bdContrato.ActualizaNombreEntidad(CodEntidad, Entidad, CodNivel);
        }

        public bool ExisteNumeroContrato(string NumeroContrato, decimal CodNivel)
        {
            return bdContrato.ExisteNumeroContrato(NumeroContrato, CodNivel);
        }

        public bool ExisteNumeroContratoU(string CodContrato, string NumeroContrato, decimal CodNivel)
        {
            return bdContrato.ExisteNumeroContratoU(CodContrato, NumeroContrato, CodNivel);
        }

        public string ObtenerValorEjecutado(string CodContrato, decimal CodNivel)
        {
            return bdContrato.ObtenerValorEjecutado(CodContrato, CodNivel);
        }

        public void UpdateValorEjecutado(string CodContrato, double ValorEjecutado, decimal CodNivel)
        {
            bdContrato.UpdateValorEjecutado(CodContrato, ValorEjecutado, CodNivel);
        }

        /// <summary>
        /// Returns an IDbCommand built by the data layer rather than loaded rows; running it is
        /// left to the caller.
        /// </summary>
        public System.Data.IDbCommand CargarGrid(string CodContrato, string CodEntidad, decimal CodNivel)
        {
            return bdContrato.CargarGrid(CodContrato, CodEntidad, CodNivel);
        }

        public void Eliminar(decimal CodContrato)
        {
            // Creates a separate ContratoBD instead of using the field, and passes 0 as the second
            // argument to Borrar.
            ContratoBD bdContrato = new ContratoBD(Motor);
            bdContrato.Borrar(CodContrato, 0);
        }


        public void InsertarArchivo(decimal codArchivo, decimal codContrato, decimal codSoporte, string NombreArchivo, decimal codNivel)
        {
            bdContrato.InsertarArchivo(codArchivo, codContrato, codSoporte, NombreArchivo, codNivel);
        }

        public void BorrarArchivo(decimal codArchivo)
        {
            bdContrato.BorrarArchivo(codArchivo);
        }

        public void CargarArchivos(decimal codContrato, decimal codNivel)
        {
            // Order matters: CargarArchivo fills the data layer's DataSourceArchivos, and only
            // then is its DefaultView exposed through Archivos.
            bdContrato.CargarArchivo(codContrato, codNivel);
            Archivos = bdContrato.DataSourceArchivos.DefaultView;
        }
    }


    public static class DataViewExtensions
    {
        /// <summary>
        /// Builds one T per row and sets each public property whose name matches a column name
        /// exactly, since GetProperty is case-sensitive. DBNull cells and unmatched columns are
        /// skipped, so those properties keep T's defaults. An empty view gives an empty list.
        /// </summary>
        public static List<T> ToObjectList<T>(this DataView dataView) where T : new()
        {
            List<T> resultList = new List<T>();
            foreach (DataRowView rowView in dataView)
            {
                T obj = new T();
                DataRow row = rowView.Row;
                foreach (DataColumn column in row.Table.Columns)
                {
                    var prop = typeof(T).GetProperty(column.ColumnName);
                    if (prop != null && row[column] != DBNull.Value)
                    {
                        // Convert.ChangeType converts the cell to the property's type, e.g. a
                        // decimal 1500 becomes 1500.0 in a double property. A value it cannot
                        // convert throws, and no list is returned.
                        var value = Convert.ChangeType(row[column], prop.PropertyType);
                        prop.SetValue(obj, value, null);
                    }
                }
                resultList.Add(obj);
            }
            return resultList;
        }
    }
}
