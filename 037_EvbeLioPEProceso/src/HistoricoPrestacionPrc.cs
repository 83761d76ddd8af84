/*
 * Loads, filters, inserts, updates and deletes one employee's past service records through a
 * HistoricoPrestacionBD that is created in the constructor. Seleccionar copies a single loaded row
 * into the public properties and sets Existe. CargarFiltro turns text filters into decimals or
 * DBNull before asking the data object for a command. Insertar and Actualizar first run two
 * date-range checks for the employee and throw ApplicationException if either reports a record.
 * Only after both checks pass do they write, and Insertar first takes a new key from a database
 * sequence.
 */
using EvbeLio.PE.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;

namespace EvbeLio.PE.Proceso
{


   public class HistoricoPrestacionPrc : BasePrc
    {
        #region Propiedades

        /// <summary>
        /// Set in the constructor and used by every method; Dispose sets it to null, so any call
        /// after that throws.
        /// </summary>
        private HistoricoPrestacionBD bdHistoricoPrestacion;

        public DataView Filtro { get; set; }

        /// <summary>
        /// Set only by Seleccionar: true when exactly one row came back.
        /// </summary>
        public Boolean Existe { get; set; }

        /// <summary>
        /// These properties mirror the row columns and are refreshed only when Seleccionar finds
        /// one row; otherwise they keep their earlier values.
        /// </summary>
        public Decimal CodHistoricoPrestacion { get; set; }
        public Decimal CodEmpleado { get; set; }
        public DateTime FechaIngreso { get; set; }
        public DateTime FechaRetiro { get; set; }
        public DateTime NombramientoFecha { get; set; }
        public String NombramientoNumero { get; set; }
        public DateTime PosesionFecha { get; set; }
        public String PosesionNumero { get; set; }
        public Decimal CodEmpresa { get; set; }
        public Decimal TiempoTotal { get; set; }
        public Decimal TiempoAusencias { get; set; }
        #endregion

        #region Constructor

        public HistoricoPrestacionPrc(Motor motor)
            : base(motor)
        {
            bdHistoricoPrestacion = new HistoricoPrestacionBD(motor);
        }

        #endregion

        #region Metodos Publicos
        
        public void Seleccionar(Decimal codHistoricoPrestacion)
        {
            bdHistoricoPrestacion.Seleccionar(codHistoricoPrestacion);

            // The cast requires DataSource to be this typed table; any other type throws
            // InvalidCastException.
            HistoricoPrestacionDs.HistoricoPrestacion_TPEDataTable dataTable = (HistoricoPrestacionDs.HistoricoPrestacion_TPEDataTable)bdHistoricoPrestacion.DataSource;
            // Zero rows and more than one row are treated alike: for example, two matches leave
            // Existe false and the properties untouched.
            if (dataTable.Rows.Count == 1)
            {
                HistoricoPrestacionDs.HistoricoPrestacion_TPERow row = (HistoricoPrestacionDs.HistoricoPrestacion_TPERow)dataTable.Rows[0];
                this.CodHistoricoPrestacion = row.CodHistoricoPrestacion;
                this.CodEmpleado = row.CodEmpleado;
                this.FechaIngreso = row.FechaIngreso;
                this.FechaRetiro = row.FechaRetiro;
                this.NombramientoFecha = row.NombramientoFecha;
                this.NombramientoNumero = row.NombramientoNumero;
                this.PosesionFecha = row.PosesionFecha;
                this.PosesionNumero = row.PosesionNumero;
                this.CodEmpresa = row.CodEmpresa;
                this.TiempoTotal = row.TiempoTotal;
                this.TiempoAusencias = row.TiempoAusencias;
                this.Existe = true;
            }
            else
                this.Existe = false;
        }

        public IDbCommand CargarFiltro(string codEmpleado, string codEmpresa)
        {

            // Text that Validar.EsNumero rejects is sent as DBNull.Value; for example, "15"
            // becomes 15m.
            Object oCodEmpleado = DBNull.Value;
            if (Validar.EsNumero(codEmpleado)) oCodEmpleado = Convert.ToDecimal(codEmpleado);
            Object oCodEmpresa = DBNull.Value;
            if (Validar.EsNumero(codEmpresa)) oCodEmpresa = Convert.ToDecimal(codEmpresa);
            return bdHistoricoPrestacion.CargarFiltro(oCodEmpleado, oCodEmpresa);
        }

        public Decimal Insertar(Decimal codEmpleado, DateTime fechaIngreso, DateTime fechaRetiro, DateTime nombramientoFecha, String nombramientoNumero, DateTime posesionFecha, String posesionNumero, Decimal codEmpresa, Decimal tiempoTotal, Decimal tiempoAusencias)
        {
            // Both checks run before the sequence is read, so a rejected insert takes no key.
            if (bdHistoricoPrestacion.ExisteRegistroEnPlanta(codEmpleado, fechaIngreso, fechaRetiro))
                throw new ApplicationException("Existe un registro en planta que corta con las fechas elegidas.");
            // The fourth argument is 0 here, while Actualizar passes the record's own code.
            if (bdHistoricoPrestacion.ExisteRegistroEnHistoricos(codEmpleado, fechaIngreso, fechaRetiro, 0))
                throw new ApplicationException("Existe un registro en historicos que corta con las fechas elegidas.");

            // The sequence value is turned into a string and then into a decimal, and the caller
            // receives it as the new record's code.
            Decimal codHistoricoPrestacion = Convert.ToDecimal(this.Motor.ValorSecuencia("HistoricoPrestacion_TPE").ToString());
            bdHistoricoPrestacion.Insertar(codHistoricoPrestacion, codEmpleado, fechaIngreso, fechaRetiro, nombramientoFecha, nombramientoNumero, posesionFecha, posesionNumero, codEmpresa, tiempoTotal, tiempoAusencias);
            return codHistoricoPrestacion;
        }

        public void Actualizar(Decimal codHistoricoPrestacion, Decimal codEmpleado, DateTime fechaIngreso, DateTime fechaRetiro, DateTime nombramientoFecha, String nombramientoNumero, DateTime posesionFecha, String posesionNumero, Decimal codEmpresa, Decimal tiempoTotal, Decimal tiempoAusencias)
        {

            if (bdHistoricoPrestacion.ExisteRegistroEnPlanta(codEmpleado, fechaIngreso, fechaRetiro))
                throw new ApplicationException("Existe un registro en planta que corta con las fechas elegidas.");
            // The record's own code goes to the historical check, unlike Insertar, which passes 0;
            // the planta check takes no code at all.
            if (bdHistoricoPrestacion.ExisteRegistroEnHistoricos(codEmpleado, fechaIngreso, fechaRetiro, codHistoricoPrestacion))
                throw new ApplicationException("Existe un registro en históricos que corta con las fechas elegidas.");

            bdHistoricoPrestacion.Actualizar(codHistoricoPrestacion, codEmpleado, fechaIngreso, fechaRetiro, nombramientoFecha, nombramientoNumero, posesionFecha, posesionNumero, codEmpresa, tiempoTotal, tiempoAusencias);
        }


        /// <summary>
        /// Deletes straight away, with no existence or date checks.
        /// </summary>
        public void Eliminar(Decimal codHistoricoPrestacion)
        {
            bdHistoricoPrestacion.Eliminar(codHistoricoPrestacion);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                bdHistoricoPrestacion.Dispose();
            bdHistoricoPrestacion = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
