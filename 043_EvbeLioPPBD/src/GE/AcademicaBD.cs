/*
 * Reads and writes employee study records in Academica_TPP through SQL commands built with Motor.
 * It also updates Empleado_TPP and looks up one record through PPContexto. The constructor creates
 * one connection and a reusable delete command; the other methods create their command on that
 * same connection inside a using block. Borrar, Insertar and Actualizar check a permission through
 * Motor.Seguridad first, and Insertar and Actualizar then write an audit entry through
 * Motor.Auditoria. The two Seleccionar overloads fill two separate tables held by the instance,
 * which callers read through DataSourceFiltro and DataSource.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;

namespace EvbeLio.GE.BD
{
    /// <summary>
    /// Estudios del empleado (Academica_TPP): el filtro que AcademicaFltUC pasa a FiltroEstandarUC y el borrado de un estudio.
    /// </summary>
    public class AcademicaBD : BaseBD
    {
        /// <summary>
        /// Built once in the constructor with its two parameters. Borrar only sets their values, so
        /// the statement text and the parameters are reused across calls.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Shared by every command this class creates; Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;

        // Constructor
        public AcademicaBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcDel = Motor.CrearCommand(cnBD);
            // CrearParam adds a named parameter and returns the placeholder text spliced into the
            // SQL. No value is given here; Borrar supplies the values later through ValorParam,
            // using the same names.
            dcDel.CommandText = "Delete from Academica_TPP where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
                " and Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo");
        }

        protected override void Dispose(bool disposing)
        {
            // The connection and command are released only on an explicit dispose, but the fields
            // are set to null either way.
            if (disposing)
            {
                cnBD.Dispose();
                dcDel.Dispose();
            }
            cnBD = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Solo el fragmento de condiciones, cada una empezando por " AND"; un valor vacio no filtra.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodTipoEstudio, object CodModalidadAcademica, object CodAreaConocimiento, object CodNivelEducacion, object Programa)
        {
            IDbCommand Comando;

            using (Comando = Motor.CrearCommand(cnBD))
            {
                // DBNull.Value.ToString() is empty, so DBNull skips a condition just as an empty
                // string does, while a null argument throws NullReferenceException. Example:
                // CodEmpleado 15, Programa "sis" and the rest empty give " AND CODEMPLEADO= <p1>
                // AND UPPER(PROGRAMA) LIKE <p2>", with p2 holding "%SIS%".
                if (CodEmpleado.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODEMPLEADO= "
                        + Motor.CrearParam(Comando, "CODEMPLEADO", CodEmpleado);

                if (CodTipoEstudio.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODTIPOESTUDIO= "
                        + Motor.CrearParam(Comando, "CODTIPOESTUDIO", CodTipoEstudio);

                if (CodModalidadAcademica.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODMODALIDADACADEMICA= "
                        + Motor.CrearParam(Comando, "CODMODALIDADACADEMICA", CodModalidadAcademica);

                if (CodAreaConocimiento.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODAREACONOCIMIENTO= "
                        + Motor.CrearParam(Comando, "CODAREACONOCIMIENTO", CodAreaConocimiento);

                if (CodNivelEducacion.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND CODNIVELEDUCACION= "
                        + Motor.CrearParam(Comando, "CODNIVELEDUCACION", CodNivelEducacion);

                // Both sides are upper-cased and the value is wrapped in %, so the match is a
                // case-insensitive contains on the program name.
                if (Programa.ToString() != "")
                    Comando.CommandText = Comando.CommandText + " AND UPPER(PROGRAMA) LIKE "
                        + Motor.CrearParam(Comando, "PROGRAMA", "%" + Programa.ToString().ToUpper() + "%");
            }

            return Comando;
        }

        public void Borrar(decimal CodEmpleado, decimal Consecutivo)
        {
            // The permission is checked before the parameters are set and the delete runs; unlike
            // Insertar and Actualizar, this method writes no audit entry.
            Motor.Seguridad.Permiso("Academica", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
            // Deletes the rows that match both values; the result of EjecutarNoQuery is not
            // checked.
            Motor.EjecutarNoQuery(dcDel);
        }
    

        /// <summary>
        /// El estudio del empleado con ese consecutivo, o null si no existe.
        /// </summary>
        public Academica_MPP SeleccionarModelo(decimal CodEmpleado, decimal Consecutivo)
        {
            // Uses a fresh context for each call and disposes it on return; FirstOrDefault yields
            // null when no row matches both keys.
            using (var contexto = new PPContexto(Motor))
            {
                return contexto.Academica_MPP.FirstOrDefault(x => x.CODEMPLEADO == CodEmpleado && x.CONSECUTIVO == Consecutivo);
            }
        }

        /// <summary>
        /// Inserta un estudio; los valores opcionales llegan como DBNull.Value.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal Consecutivo, object FechaIni, decimal CodAreaConocimiento, string Programa, decimal CodInstitucion, string Institucion,
            object FechaFin, decimal Acreditado, string CodModalidadAcademica, object Intensidad, object CodMedidaTiempo, string CodTipoEstudio, object PeriodoAprobado,
            object TarjetaProfesional, object CodNivelEducacion, object ActaGrado, object FechaGrado, object Folio, object Libro)
        {
            Motor.Seguridad.Permiso("Academica", "I");
            using (IDbCommand dcIns = Motor.CrearCommand(cnBD))
            {
                // The parameters are created in the same order as the column list, so each
                // placeholder in Values lines up with its column. Adding a column means adding it
                // at the same position in both lists.
                dcIns.CommandText = "Insert into Academica_TPP (CodEmpleado, Consecutivo, FechaIni, CodAreaConocimiento, Programa, CodInstitucion, Institucion, FechaFin, Acreditado, "
                    + "CodModalidadAcademica, Intensidad, CodMedidaTiempo, CodTipoEstudio, PeriodoAprobado, TarjetaProfesional, CodNivelEducacion, ActaGrado, FechaGrado, Folio, Libro) Values("
                    + Motor.CrearParam(dcIns, "CodEmpleado", CodEmpleado) + "," + Motor.CrearParam(dcIns, "Consecutivo", Consecutivo) + ","
                    + Motor.CrearParam(dcIns, "FechaIni", FechaIni) + "," + Motor.CrearParam(dcIns, "CodAreaConocimiento", CodAreaConocimiento) + ","
                    + Motor.CrearParam(dcIns, "Programa", Programa) + "," + Motor.CrearParam(dcIns, "CodInstitucion", CodInstitucion) + ","
                    + Motor.CrearParam(dcIns, "Institucion", Institucion) + "," + Motor.CrearParam(dcIns, "FechaFin", FechaFin) + ","
                    + Motor.CrearParam(dcIns, "Acreditado", Acreditado) + "," + Motor.CrearParam(dcIns, "CodModalidadAcademica", CodModalidadAcademica) + ","
                    + Motor.CrearParam(dcIns, "Intensidad", Intensidad) + "," + Motor.CrearParam(dcIns, "CodMedidaTiempo", CodMedidaTiempo) + ","
                    + Motor.CrearParam(dcIns, "CodTipoEstudio", CodTipoEstudio) + "," + Motor.CrearParam(dcIns, "PeriodoAprobado", PeriodoAprobado) + ","
                    + Motor.CrearParam(dcIns, "TarjetaProfesional", TarjetaProfesional) + "," + Motor.CrearParam(dcIns, "CodNivelEducacion", CodNivelEducacion) + ","
                    + Motor.CrearParam(dcIns, "ActaGrado", ActaGrado) + "," + Motor.CrearParam(dcIns, "FechaGrado", FechaGrado) + ","
                    + Motor.CrearParam(dcIns, "Folio", Folio) + "," + Motor.CrearParam(dcIns, "Libro", Libro) + ")";
                Motor.EjecutarNoQuery(dcIns);
            }
            // Runs only after EjecutarNoQuery returns, so if the insert throws, no audit entry is
            // written. The detail text reads, for example, "CodEmpleado=15 Consecutivo=2".
            Motor.Auditoria.Pista("GE", "Academica", "I", "CodEmpleado=" + CodEmpleado.ToString() + " Consecutivo=" + Consecutivo.ToString());
        }
    

        /// <summary>
        /// Typed table for the single-record read; it is created with the instance, reused, and
        /// cleared before each load.
        /// </summary>
        private AcademicaDs.Academica_TPPDataTable dtDatos = new AcademicaDs.Academica_TPPDataTable();
        /// <summary>
        /// Untyped table, so its columns are whatever the Select * load provides.
        /// </summary>
        private DataTable dtFiltro = new DataTable();

        /// <summary>El estudio que carga Seleccionar(CodEmpleado, Consecutivo)</summary>
        public DataTable DataSource
        {
            get { return dtDatos; }
        }

        /// <summary>Los estudios del empleado que carga Seleccionar(CodEmpleado)</summary>
        public DataTable DataSourceFiltro
        {
            get { return dtFiltro; }
        }

        /// <summary>
        /// Carga en DataSourceFiltro todos los estudios del empleado.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado)
        {
            // Clear removes the rows from earlier calls, so the table holds only this employee's
            // studies; the columns are kept.
            dtFiltro.Clear();
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select * from Academica_TPP where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado);
                Motor.CargarDatos(dtFiltro, dcSel);
            }
        }

        /// <summary>
        /// Carga en DataSource el estudio del empleado con ese consecutivo.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, decimal Consecutivo)
        {
            // Cleared the same way as in the other overload. The columns are listed explicitly so
            // they match the typed table's columns by name.
            dtDatos.Clear();
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select CodEmpleado, Consecutivo, FechaIni, CodAreaConocimiento, Programa, CodInstitucion, Institucion, FechaFin, Acreditado, CodModalidadAcademica, "
                    + "Intensidad, CodMedidaTiempo, CodTipoEstudio, PeriodoAprobado, TarjetaProfesional, CodNivelEducacion, ActaGrado, FechaGrado, Folio, Libro from Academica_TPP where CodEmpleado="
                    + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) + " and Consecutivo=" + Motor.CrearParam(dcSel, "Consecutivo", Consecutivo);
                Motor.CargarDatos(dtDatos, dcSel);
            }
        }

        /// <summary>
        /// Actualiza un estudio; los valores opcionales llegan como DBNull.Value.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal Consecutivo, object FechaIni, decimal CodAreaConocimiento, string Programa, decimal CodInstitucion, string Institucion,
            object FechaFin, decimal Acreditado, string CodModalidadAcademica, object Intensidad, object CodMedidaTiempo, string CodTipoEstudio, object PeriodoAprobado,
            object TarjetaProfesional, object CodNivelEducacion, object ActaGrado, object FechaGrado, object Folio, object Libro)
        {
            Motor.Seguridad.Permiso("Academica", "U");
            using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
            {
                // Every column except the key is overwritten, so callers must pass the current
                // values for fields they don't change. The key parameters are created last and
                // appear only in the where clause.
                dcUpd.CommandText = "Update Academica_TPP set FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", FechaIni)
                    + ", CodAreaConocimiento=" + Motor.CrearParam(dcUpd, "CodAreaConocimiento", CodAreaConocimiento)
                    + ", Programa=" + Motor.CrearParam(dcUpd, "Programa", Programa)
                    + ", CodInstitucion=" + Motor.CrearParam(dcUpd, "CodInstitucion", CodInstitucion)
                    + ", Institucion=" + Motor.CrearParam(dcUpd, "Institucion", Institucion)
                    + ", FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", FechaFin)
                    + ", Acreditado=" + Motor.CrearParam(dcUpd, "Acreditado", Acreditado)
                    + ", CodModalidadAcademica=" + Motor.CrearParam(dcUpd, "CodModalidadAcademica", CodModalidadAcademica)
                    + ", Intensidad=" + Motor.CrearParam(dcUpd, "Intensidad", Intensidad)
                    + ", CodMedidaTiempo=" + Motor.CrearParam(dcUpd, "CodMedidaTiempo", CodMedidaTiempo)
                    + ", CodTipoEstudio=" + Motor.CrearParam(dcUpd, "CodTipoEstudio", CodTipoEstudio)
                    + ", PeriodoAprobado=" + Motor.CrearParam(dcUpd, "PeriodoAprobado", PeriodoAprobado)
                    + ", TarjetaProfesional=" + Motor.CrearParam(dcUpd, "TarjetaProfesional", TarjetaProfesional)
                    + ", CodNivelEducacion=" + Motor.CrearParam(dcUpd, "CodNivelEducacion", CodNivelEducacion)
                    + ", ActaGrado=" + Motor.CrearParam(dcUpd, "ActaGrado", ActaGrado)
                    + ", FechaGrado=" + Motor.CrearParam(dcUpd, "FechaGrado", FechaGrado)
                    + ", Folio=" + Motor.CrearParam(dcUpd, "Folio", Folio)
                    + ", Libro=" + Motor.CrearParam(dcUpd, "Libro", Libro)
                    + " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado", CodEmpleado) + " and Consecutivo=" + Motor.CrearParam(dcUpd, "Consecutivo", Consecutivo);
                Motor.EjecutarNoQuery(dcUpd);
            }
            // Written whether or not a row matched, since the affected-row count is not checked.
            Motor.Auditoria.Pista("GE", "Academica", "U", "CodEmpleado=" + CodEmpleado.ToString() + " Consecutivo=" + Consecutivo.ToString());
        }

        /// <summary>
        /// Deja el nivel de educación del estudio como el del empleado (Empleado_TPP).
        /// </summary>
        public void ActualizarNivelEducacionEmpleado(decimal CodEmpleado, decimal CodNivelEducacion)
        {
            using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
            {
                // Changes Empleado_TPP, not Academica_TPP: the employee's CodNivelEducacion
                // becomes the given value. No Seguridad or Auditoria call is made in this method.
                dcUpd.CommandText = "Update Empleado_TPP set CodNivelEducacion=" + Motor.CrearParam(dcUpd, "CodNivelEducacion", CodNivelEducacion)
                    + " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado", CodEmpleado);
                Motor.EjecutarNoQuery(dcUpd);
            }
        }
    }
}
