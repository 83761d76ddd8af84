/*
 * Wraps CargoEmpresaEnfasisBD with business checks for rows that link a cargo empresa code to an
 * énfasis code. The constructor builds the data object from the given Motor, and this instance
 * owns it until Dispose. Seleccionar loads the row for a key pair into the public properties and
 * sets Existe. Insertar reuses Seleccionar to refuse duplicates, Eliminar asks the data object
 * about related ocurrencias before deleting, and CargarFiltro turns optional text criteria into
 * parameter values for a filter command.
 */
using EVROLIN.HG.BD;
using EvbeLio.EO.BD;
using System;
using System.Data;

namespace EvbeLio.EO.Proceso
{
    public class CargoEmpresaEnfasisPrc : IDisposable
    {
        private Motor motor;
        private CargoEmpresaEnfasisBD bdCargoEmpresaEnfasis;

        #region Propiedades
        public DataView Filtro { get; set; }
        public bool Existe { get; set; }
        public string CodCargoEmpresa { get; set; }
        public decimal CodEnfasis { get; set; }
        public bool EsHistorico { get; set; }
        #endregion Propiedades

        #region Constructores
        public CargoEmpresaEnfasisPrc(Motor motor)
        {
            this.motor = motor;
            this.bdCargoEmpresaEnfasis = new CargoEmpresaEnfasisBD(motor);
        }
        #endregion Constructores

        #region Metodos públicos
        /// <summary>
        /// Existe becomes true only when the query returns exactly one row. With zero or several
        /// rows it is false, and CodCargoEmpresa and CodEnfasis keep whatever values they held
        /// before.
        /// </summary>
        public void Seleccionar(string codCargoEmpresa, decimal codEnfasis)
        {
            bdCargoEmpresaEnfasis.Seleccionar(codCargoEmpresa, codEnfasis);

            // The cast expects the data object's DataSource to be the typed
            // CargoEmpresaEnfasis_TEO table after Seleccionar; any other type throws
            // InvalidCastException.
            CargoEmpresaEnfasisDs.CargoEmpresaEnfasis_TEODataTable dtCargoEmpresaEnfasis = (CargoEmpresaEnfasisDs.CargoEmpresaEnfasis_TEODataTable)bdCargoEmpresaEnfasis.DataSource;
            if (dtCargoEmpresaEnfasis.Rows.Count == 1)
            {

                CargoEmpresaEnfasisDs.CargoEmpresaEnfasis_TEORow drCargoEmpresaEnfasis = (CargoEmpresaEnfasisDs.CargoEmpresaEnfasis_TEORow)dtCargoEmpresaEnfasis.Rows[0];
                CodCargoEmpresa = drCargoEmpresaEnfasis.CodCargoEmpresa;
                CodEnfasis = drCargoEmpresaEnfasis.CodEnfasis;
                this.Existe = true;
            }
            else
                this.Existe = false;
        }

        /// <summary>
        /// Each null or empty argument becomes DBNull.Value and reaches the data object as a
        /// missing criterion. Both code arguments are parsed with Convert.ToDecimal, which throws
        /// FormatException on text such as "abc".
        /// </summary>
        public IDbCommand CargarFiltro(string codCargoEmpresa, string cargoEmpresa, string codEnfasis, string enfasis)
        {
            object valCodCargoEmpresa = DBNull.Value;
            if (!string.IsNullOrEmpty(codCargoEmpresa))
                valCodCargoEmpresa = Convert.ToDecimal((codCargoEmpresa));

            object valCargoEmpresa = DBNull.Value;
            if (!string.IsNullOrEmpty(cargoEmpresa))
                valCargoEmpresa = cargoEmpresa;

            object valCodEnfasis = DBNull.Value;
            if (!string.IsNullOrEmpty(codEnfasis))
                valCodEnfasis = Convert.ToDecimal((codEnfasis));

            object valEnfasis = DBNull.Value;
            if (!string.IsNullOrEmpty(enfasis))
                valEnfasis = enfasis;
            
            return bdCargoEmpresaEnfasis.CargarFiltro(valCodCargoEmpresa, valCargoEmpresa, valCodEnfasis, valEnfasis);
        }

        /// <summary>
        /// Calls Seleccionar first, so the duplicate check also overwrites Existe and the code
        /// properties of this instance.
        /// </summary>
        public void Insertar(string codCargoEmpresa, decimal codEnfasis)
        {
            this.Seleccionar(codCargoEmpresa, codEnfasis);
            if (Existe)
                throw new ApplicationException("Ya existe un registro con estos valores");

            bdCargoEmpresaEnfasis.Insertar(codCargoEmpresa, codEnfasis);
        }

        public void Eliminar(string codCargoEmpresa, decimal codEnfasis)
        {
            // The delete is refused with ApplicationException while the data object reports
            // ocurrencias tied to this pair.
            if(bdCargoEmpresaEnfasis.ExisteOcurrencia(codCargoEmpresa, codEnfasis))
                throw new ApplicationException("No se puede eliminar el registro, existen ocurrencias relacionadas");

            bdCargoEmpresaEnfasis.Eliminar(codCargoEmpresa, codEnfasis);
        }
        #endregion Metodos públicos

        #region Miembros de Dispose
        /// <summary>
        /// Disposes the owned data object and drops the reference; the Motor passed to the
        /// constructor is not disposed here.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Eliminar los objetos gestionados.
                bdCargoEmpresaEnfasis.Dispose();
            }

            // Establecer los campos grandes en nulos.
            bdCargoEmpresaEnfasis = null;
        }

        // No es necesario reemplazar un finalizador.
        public void Dispose()
        {
            // No cambie este código. Coloque el código de limpieza en Dispose(bool disposing) arriba.
            Dispose(true);
        }
        #endregion Miembros de Dispose
    }
}
