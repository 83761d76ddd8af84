/*
 * Wraps NovedadBD to read, list, insert, update and delete records keyed by factor code, employee
 * and consecutive number. Seleccionar copies a loaded record into the public properties, and two
 * menu flags are read from the Motor configuration.
 */
namespace EvbeLio.PE.Proceso
{
    using EVROLIN.HG.BD;
    using EvbeLio.PE.BD;
    using System;
    using System.Data;
    using EVROLIN.HG.Comun;

    public class NovedadPrc : IDisposable
    {
        private Motor motor;
        private ClasesGeneralesPrc prcClasesGenerales;
        private NovedadBD bdNovedad;

        public bool Existe { get; set; }
        public string CodFactor { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Consecutivo { get; set; }
        public DateTime Fecha { get; set; }
        public decimal Valor { get; set; }

        public NovedadPrc(Motor motor)
        {
            this.motor = motor;
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdNovedad = new NovedadBD(motor);
        }

        /// <summary>
        /// Existe is true only when exactly one row comes back. On no match, the other properties
        /// keep the values from any earlier call.
        /// </summary>
        public void Seleccionar(string codFactor, decimal codEmpleado, decimal consecutivo)
        {
            bdNovedad.Seleccionar(codFactor, codEmpleado, consecutivo, true);
            var dtNovedad = (NovedadDs.Novedad_TPEDataTable)bdNovedad.DataSource;

            if (dtNovedad.Rows.Count == 1)
            {
                NovedadDs.Novedad_TPERow row = (NovedadDs.Novedad_TPERow)dtNovedad.Rows[0];
                CodFactor = row.CodFactor;
                CodEmpleado = row.CodEmpleado;
                Consecutivo = row.Consecutivo;
                Fecha = row.Fecha;
                Valor = row.Valor;

                Existe = true;
            }
            else
            {
                Existe = false;
            }
        }

        /// <summary>
        /// A blank factor or employee code, or a date that fails validation, becomes DBNull, so the
        /// data layer sees no value for that filter.
        /// </summary>
        public IDbCommand CargarFiltro(string codFactor, string codEmpleado, string fecha)
        {
            object codFactorDB = DBNull.Value;
            if(!string.IsNullOrEmpty(codFactor)) codFactorDB = codFactor;

            object codEmpleadoDB = DBNull.Value;
            if(!string.IsNullOrEmpty(codEmpleado)) codEmpleadoDB = codEmpleado;

            object fechaDB = DBNull.Value;
            if(Validar.EsFecha(fecha)) fechaDB = EVROLIN.HG.Comun.Fecha.ParseFecha(fecha);

            return bdNovedad.CargarFiltro(codFactorDB, codEmpleadoDB, fechaDB);
        }

        public void Insertar(string codFactor, decimal codEmpleado, DateTime fecha, decimal valor)
        {
            // Only one record per factor, employee and date is allowed.
            if (bdNovedad.ExisteNovedadEnFecha(codFactor, codEmpleado, fecha))
                throw new ApplicationException("Ya existe una novedad registrada para esta fecha.");

            // The new consecutive is the current maximum plus one: with 1 to 4 stored, the new
            // record gets 5.
            decimal consecutivo = bdNovedad.ObtenerMaxConsecutivo(codFactor, codEmpleado) + 1;
            bdNovedad.Insertar(codFactor, codEmpleado, consecutivo, fecha, valor);
        }

        public void Actualizar(string codFactor, decimal codEmpleado, decimal consecutivo, DateTime fecha, decimal valor)
        {
            bdNovedad.Actualizar(codFactor, codEmpleado, consecutivo, fecha, valor);
        }

        public void Eliminar(string codFactor, decimal codEmpleado, decimal consecutivo)
        {
            bdNovedad.Eliminar(codFactor, codEmpleado, consecutivo);
        }

        /// <summary>
        /// Returns true only when the setting is exactly "S"; a missing setting falls back to "N".
        /// </summary>
        public bool MostrarMenuPadresCotizantes()
        {
            return motor.LeerConfiguracion(6417, "N") == "S";
        }

        public bool MostrarMenuNovedadesCotizante()
        {
            return motor.LeerConfiguracion(6424, "N") == "S";
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(Boolean disposing)
        {
            // Only the data-access object is disposed here; the Motor passed to the constructor is
            // left to its owner.
            if(disposing)
            {
                bdNovedad.Dispose();
            }

            bdNovedad = null;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
