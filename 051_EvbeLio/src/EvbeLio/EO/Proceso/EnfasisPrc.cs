/*
 * Handles énfasis records through EnfasisBD: loading one by code into public properties, building
 * filter commands, listing linked cargo empresa rows, and inserting, renaming or deleting with
 * business checks. The instance owns the data object created in the constructor and disposes it.
 * Insertar draws new codes from the Enfasis_TEO sequence through the Motor, and Eliminar reads the
 * cargo empresa links before deleting.
 */
using EVROLIN.HG.BD;
using EvbeLio.EO.BD;
using EvbeLio.PP.BD;
using System;
using System.Data;

namespace EvbeLio.EO.Proceso
{
    public class EnfasisPrc : IDisposable
    {
        private Motor motor;
        private EnfasisBD bdEnfasis;

        #region Propiedades
        public DataView Filtro { get; set; }
        public DataView CargoEmpresaEnfasis { get; set; }
        public bool Existe { get; set; }
        public decimal CodEnfasis { get; set; }
        public string Enfasis { get; set; }
        #endregion Propiedades

        #region Constructores
        public EnfasisPrc(Motor motor)
        {
            this.motor = motor;
            this.bdEnfasis = new EnfasisBD(motor);
        }
        #endregion Constructores

        #region Metodos públicos
        /// <summary>
        /// Existe is true only when exactly one row is returned. Otherwise CodEnfasis and Enfasis
        /// keep their previous values.
        /// </summary>
        public void Seleccionar(decimal codEnfasis)
        {
            bdEnfasis.Seleccionar(codEnfasis);

            EnfasisDs.Enfasis_TEODataTable dtEnfasis = (EnfasisDs.Enfasis_TEODataTable)bdEnfasis.DataSource;
            if (dtEnfasis.Rows.Count == 1)
            {

                EnfasisDs.Enfasis_TEORow drEnfasis = (EnfasisDs.Enfasis_TEORow)dtEnfasis.Rows[0];
                CodEnfasis = drEnfasis.CodEnfasis;
                Enfasis = drEnfasis.Enfasis;
                this.Existe = true;
            }
            else
                this.Existe = false;
        }

        /// <summary>
        /// Null or empty arguments become DBNull.Value. A non-empty code is parsed with
        /// Convert.ToDecimal, which throws FormatException if the code is not a number.
        /// </summary>
        public IDbCommand CargarFiltro(string codEnfasis, string enfasis)
        {
            object valCodEnfasis = DBNull.Value;
            if (!string.IsNullOrEmpty(codEnfasis))
                valCodEnfasis = Convert.ToDecimal((codEnfasis));

            object valEnfasis = DBNull.Value;
            if (!string.IsNullOrEmpty(enfasis))
                valEnfasis = enfasis;

            return bdEnfasis.CargarFiltro(valCodEnfasis, valEnfasis);
        }

        /// <summary>
        /// Exposes the cargo-empresa table the data object loads here through its DefaultView.
        /// </summary>
        public void CargarCargosEmpresa(decimal codEnfasis)
        {
            bdEnfasis.CargarCargoEmpresaEnfasis(codEnfasis);
            CargoEmpresaEnfasis = bdEnfasis.DataSourceCargoEmpresaEnfasis.DefaultView;
        }

        /// <summary>
        /// The duplicate check by name runs before the sequence is read, so a rejected name draws
        /// no code. decimal.Zero is passed as the code argument, where Actualizar passes the
        /// record's own code.
        /// </summary>
        public decimal Insertar(string enfasis)
        {
            if (bdEnfasis.Existe(enfasis, decimal.Zero))
                throw new ApplicationException("Ya existe un registro con ese valor");

            decimal codEnfasis = Convert.ToDecimal(motor.ValorSecuencia("Enfasis_TEO").ToString());

            bdEnfasis.Insertar(codEnfasis, enfasis);
            return codEnfasis;
        }

        public void Actualizar(decimal codEnfasis, string enfasis)
        {
            if(bdEnfasis.Existe(enfasis, codEnfasis))
                throw new ApplicationException("Ya existe un registro con ese valor");

            bdEnfasis.Actualizar(codEnfasis, enfasis);
        }

        /// <summary>
        /// Deletion is refused while any cargo empresa row is linked to the code.
        /// </summary>
        public void Eliminar(decimal codEnfasis)
        {
            bdEnfasis.CargarCargoEmpresaEnfasis(codEnfasis);
            if (!bdEnfasis.DataSourceCargoEmpresaEnfasis.DefaultView.Count.Equals(0))
                throw new ApplicationException("No puede borrar el registro de énfasis, tiene cargos empresa asociados");

            bdEnfasis.Eliminar(codEnfasis);
        }
        #endregion Metodos públicos

        #region Miembros de Dispose
        /// <summary>
        /// Disposes only the owned EnfasisBD; the Motor is left to the caller.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Eliminar los objetos gestionados.
                bdEnfasis.Dispose();
            }

            // Establecer los campos grandes en nulos.
            bdEnfasis = null;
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
