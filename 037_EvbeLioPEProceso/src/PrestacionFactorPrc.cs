using FendaNo.Modelo.PE;
namespace EvbeLio.PE.Proceso
{
    using EvbeLio.PE.BD;
    using EvbeLio.PE.Modelo;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;

    /// <summary>
    /// Clase Prc para Factores por Prestaciones
    /// </summary>
    public class PrestacionFactorPrc : BasePrc
    {
        /// <summary>
        /// Tipo de dato BD
        /// </summary>
        private PrestacionFactorBD _prestacionFactorBD;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrestacionFactorPrc"/> class
        /// </summary>
        /// <param name="motor">Motor de la BD</param>
        public PrestacionFactorPrc(Motor motor)
            : base(motor)
        {
            // The data object is built on this process's Motor, so both work against the same
            // database engine.
            this._prestacionFactorBD = new PrestacionFactorBD(this.Motor);
        }

        /// <summary>
        /// Metodo Dispose
        /// </summary>
        /// <param name="disposing">variable de disposing</param>
        protected override void Dispose(bool disposing)
        {
            // The data object is released only on an explicit Dispose. From a finalizer, disposing
            // is false and it is left untouched.
            if (disposing)
            {
                this._prestacionFactorBD.Dispose();
            }

            // The field is cleared on both paths so this instance cannot reach a released data
            // object again. The base class releases its own resources last.
            this._prestacionFactorBD = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo cargar filtro
        /// </summary>
        /// <param name="modelo">Modelo de tipo PrestacionFactorFiltro_M</param>
        public void CargarFiltro(PrestacionFactorFiltro_M modelo)
        {
            modelo.FiltroLista = this._prestacionFactorBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Metodo para seleccionar y poder editar
        /// </summary>
        /// <param name="codFactor">El parametro de unicidad de la tabla</param>
        /// <returns>Retorna un modelo con los datos buscados</returns>
        public PrestacionFactor_M SeleccionarParaEditar(string codFactor)
        {
            var registro = this._prestacionFactorBD.Seleccionar(codFactor);
            // Modo "U" marks the model as an existing record being edited rather than a new one.
            var model = new PrestacionFactor_M
            {
                CodFactor = registro.CODFACTOR,
                Factor = registro.FACTOR,
                Modo = "U",
            };
            return model;
        }

        /// <summary>
        /// Metodo para insertar en la tabla
        /// </summary>
        /// <param name="modelo">Modelo de tipo PrestacionFactor_M</param>
        public void Insertar(PrestacionFactor_M modelo)
        {
            // Only the code and the factor are copied to the entity.
            var entidad = new PrestacionFactor_MPE
            {
                CODFACTOR = modelo.CodFactor,
                FACTOR = modelo.Factor,
            };
            this._prestacionFactorBD.Insertar(entidad);
        }

        /// <summary>
        /// Metodo para actualizar el registro en la tabla
        /// </summary>
        /// <param name="modelo">Modelo de tipo PrestacionFactor_M</param>
        public void Actualizar(PrestacionFactor_M modelo)
        {
            // Same mapping as Insertar. CodFactor is the unique key of the table, so it identifies
            // the row whose factor is updated.
            var entidad = new PrestacionFactor_MPE
            {
                CODFACTOR = modelo.CodFactor,
                FACTOR = modelo.Factor,
            };
            this._prestacionFactorBD.Actualizar(entidad);
        }

        /// <summary>
        /// Metodo para eliminar el registro de la tabla
        /// </summary>
        /// <param name="codFactor">El parametro de unicidad de la tabla</param>
        public void Eliminar(string codFactor)
        {
            this._prestacionFactorBD.Eliminar(codFactor);
        }
    }
}
