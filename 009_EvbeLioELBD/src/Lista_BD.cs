using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// Obtiene los datos de la tabla EquipoG_TBS
    /// </summary>
    public class EquipoLsSel : LsSel
    {
        #region Constructor
        /// <summary>
        /// Obtiene los datos de la tabla EquipoG_TBS
        /// </summary>
        /// <param name="MotorBD">Motor de Base de datos</param>
        /// <param name="AgregarItemTodo">Agregar un item generico despues del proceso</param>
        public EquipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "EquipoG_TBS", "CodEquipo", "Equipo", false)
        {
            // This assignment runs only after the base constructor has returned. Anything the base
            // constructor does itself therefore sees AgregarItemTodo at its default, not the value
            // passed in. The other lists in this file follow the same order.
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    } // fin public class EquipoLsSel : LsSel

    /// <summary>
    /// Obtiene los datos de la tabla TipoDocumento_TPP
    /// </summary>
    public class TipoDocumentoLsSel : LsSel
    {
        #region Constructor
        /// <summary>
        /// Obtiene los datos de la tabla TipoDocumento_TPP
        /// </summary>
        /// <param name="MotorBD">Motor de Base de datos</param>
        /// <param name="AgregarItemTodo">Agregar un item generico despues del proceso</param>
        public TipoDocumentoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "TipoDocumento_TPP", "CodTipoDocumento", "TipoDocumento", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    } // fin public class TipoDocumentoLsSel : LsSel

    /// <summary>
    /// Obtiene los datos de la tabla Resultado_TBS
    /// </summary>
    public class ResultadoLsSel : LsSel
    {
        #region Constructor
        /// <summary>
        /// Obtiene los datos de la tabla Resultado_TBS
        /// </summary>
        /// <param name="MotorBD">Motor de Base de datos</param>
        /// <param name="AgregarItemTodo">Agregar un item generico despues del proceso</param>
        public ResultadoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "Resultado_TBS", "CodResultado", "Resultado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    } // fin public class ResultadoLsSel : LsSel

    /// <summary>
    /// Obtiene los datos de la tabla CategoriaEquipoG_TBS
    /// </summary>
    public class CategoriaEquipoLsSel : LsSel
    {
        #region Constructor
        /// <summary>
        /// Obtiene los datos de la tabla CategoriaEquipoG_TBS
        /// </summary>
        /// <param name="MotorBD">Motor de Base de datos</param>
        /// <param name="AgregarItemTodo">Agregar un item generico despues del proceso</param>
        public CategoriaEquipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CategoriaEquipoG_TBS", "CodCategoria", "Categoria", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    } // fin public class CategoriaEquipoLsSel : LsSel

    /// <summary>
    /// Obtiene los datos de la tabla Actividad
    /// </summary>
    public class CodActividadLsSel : LsSel
    {
        #region Constructor
        /// <summary> 
        /// Obtiene los datos de la tabla Actividad
        /// </summary>
        /// <param name="MotorBD">Motor de Base de datos</param>
        /// <param name="AgregarItemTodo">Agregar un item generico despues del proceso</param>
        /// <param name="Condicion">Condición</param>
        public CodActividadLsSel(Motor MotorBD, bool AgregarItemTodo, string Condicion)
            : base(MotorBD, "ACTIVIDADG_TBS", "CodActividad", "Actividad", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            // Condicion is stored exactly as received, with no check here for null or empty text.
            // Like the flag above, it is set after the base constructor, so that constructor
            // cannot use it. This is the only list in the file that takes a condition.
            this.Condicion = Condicion;
        }
        #endregion
    } // fin public class CodActividadLsSel : LsSel

    /// <summary>
    /// [GLB] Obtiene los datos de la tabla PoblacionObjetoG
    /// </summary>
    public class PoblacionObjetoLsSel : LsSel
    {
        #region Constructor
        /// <summary>
        /// The table argument carries the alias A, and the code and description columns are
        /// qualified with that same alias. Renaming the alias means changing all three arguments
        /// together, or the column names no longer match the table.
        /// </summary>
        public PoblacionObjetoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "PoblacionObjetoG_TBS A", "A.CodPoblacionObjeto", "A.PoblacionObjeto", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
        #endregion
    }
}
