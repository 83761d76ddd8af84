/*
 * Checks and records enrollments in a subprogram, the level below a program, using
 * Inscripcion_TBS, SubPrograma_TBS and Programa_TBS through the Motor helper. The constructor
 * creates every command on one connection and prepares the parameterized insert once; Insertar
 * assigns values, runs it and then writes an audit trail entry. The Control methods return true
 * when enrollment may proceed: both program and subprogram are not finalized (or a setting allows
 * it), the subprogram quota has room, its state allows enrollment, and the document is not already
 * enrolled in that subprogram. Every scalar lookup shares dcSelDatos and replaces its text.
 * ObtenerInfoBasicaEmpleado must run before Datos is read.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
    public class InscripcionSubprogramaBD : BaseBD
    {
        /// <summary>
        /// Single connection shared by every command built in the constructor; Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;

        private IDbCommand dcSel;
        private IDbCommand dcIns;
        private IDbCommand dcDel;
        private IDbCommand dcSelDatosEmpleado;
        private IDbCommand dcSelValCurso;

        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosEmpleado;

        /// <summary>
        /// Shared by every scalar lookup; each method overwrites its CommandText, so it always
        /// holds the query that ran last.
        /// </summary>
        private IDbCommand dcSelDatos;

        /// <summary>
        /// Set by ObtenerInfoBasicaEmpleado and read by Datos; it stays null until that method has
        /// run.
        /// </summary>
        private DataSet dsDatosEmpleado;

        /// <summary>
        /// Bit that ControlInscribe tests in Estado_TBS.Opciones.
        /// </summary>
        private const int INSCRIBE = 1;

        public InscripcionSubprogramaBD(Motor Motor)
            : base(Motor)
        {
            cnBD = Motor.CrearConnection();

            dcSel = Motor.CrearCommand(cnBD);
            dcIns = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSelDatos = Motor.CrearCommand(cnBD);
            dcSelDatosEmpleado = Motor.CrearCommand(cnBD);
            dcSelValCurso = Motor.CrearCommand(cnBD);

            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosEmpleado = Motor.CrearDataAdapter(dcSelDatosEmpleado);

            // The insert is prepared once with named placeholders; Insertar must use the same
            // twelve names. FechaInscripcion is typed as DbType.Date.
            dcIns.CommandText = 
                "Insert into Inscripcion_TBS(CodPrograma,CodSubPrograma,NumDocInscrito,CodConvenio,TipoDoc,CodEmpleado,Relacion,FechaInscripcion,NombreInscrito,CodResultado,Obs,Estado) values(" +
                Motor.CrearParam(dcIns, "CodPrograma") + "," +
                Motor.CrearParam(dcIns, "CodSubPrograma") + "," +
                Motor.CrearParam(dcIns, "NumDocInscrito") + "," +
                Motor.CrearParam(dcIns, "CodConvenio") + "," +
                Motor.CrearParam(dcIns, "TipoDoc") + "," +
                Motor.CrearParam(dcIns, "CodEmpleado") + "," +
                Motor.CrearParam(dcIns, "Relacion") + "," +
                Motor.CrearParam(dcIns, "FechaInscripcion", DbType.Date, 0) + "," +
                Motor.CrearParam(dcIns, "NombreInscrito") + "," +
                Motor.CrearParam(dcIns, "CodResultado") + "," +
                Motor.CrearParam(dcIns, "Obs") + "," +
                Motor.CrearParam(dcIns, "Estado") + ")";
        }

        public void Insertar(decimal CodPrograma,decimal CodSubPrograma,string NumDocInscrito,
            object CodConvenio,decimal TipoDoc,decimal CodEmpleado, string Relacion,
            DateTime FechaInscripcion, string NombreInscrito,object CodResultado,
            object Obs,string Estado)
        {
            // Every argument is converted with ToString before the insert, so a null string or a
            // null CodConvenio, CodResultado or Obs throws NullReferenceException and nothing is
            // written.
            string pista =
                " CodPrograma=" + CodPrograma.ToString()
                + " CodSubPrograma=" + CodSubPrograma.ToString()
                + " NumDocInscrito=" + NumDocInscrito.ToString()
                + " CodConvenio=" + CodConvenio.ToString()
                + " TipoDoc=" + TipoDoc.ToString()
                + " CodEmpleado=" + CodEmpleado.ToString()
                + " Relacion=" + Relacion.ToString()
                + " FechaInscripcion=" + FechaInscripcion.ToString()
                + " NombreInscrito=" + NombreInscrito.ToString()
                + " CodResultado=" + CodResultado.ToString()
                + " Obs=" + Obs.ToString()
                + " Estado=" + Estado.ToString();
            Motor.ValorParam(dcIns, "CodPrograma", CodPrograma);
            Motor.ValorParam(dcIns, "CodSubPrograma", CodSubPrograma);
            Motor.ValorParam(dcIns, "NumDocInscrito", NumDocInscrito);
            Motor.ValorParam(dcIns, "CodConvenio", CodConvenio);
            Motor.ValorParam(dcIns, "TipoDoc", TipoDoc);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Relacion", Relacion);
            Motor.ValorParam(dcIns, "FechaInscripcion", FechaInscripcion);
            Motor.ValorParam(dcIns, "NombreInscrito", NombreInscrito);
            Motor.ValorParam(dcIns, "CodResultado", CodResultado);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "Estado", Estado);

            Motor.EjecutarNoQuery(dcIns);

            // Runs only after the insert returns, so an insert that throws is never audited.
            Motor.Auditoria.Pista("BS", "Inscripcion", "I",pista);
               

        }

        public void ObtenerInfoBasicaEmpleado(decimal codEmpleado)
        {
            // A new DataSet on each call, so Datos reflects only the latest employee loaded.
            dsDatosEmpleado = new DataSet();

            dcSelDatosEmpleado.CommandText = 
                "select CODTIPODOCUMENTO, NUMDOCUMENTO, EMPLEADO " +
                " from EMPLEADO_VIPP " +
                " WHERE CODEMPLEADO = "+ Motor.CrearParam(dcSelDatosEmpleado, "codEmpleado",codEmpleado);

            // The table name DatosEmpleado must match the name Datos reads.
            Motor.CargarDatos(dsDatosEmpleado, daDatosEmpleado, "DatosEmpleado");
        }

        public bool ControlEstadoPrograma(int CodPrograma, int CodSubPrograma)
        {
            Int64 N;
            // The setting defaults to "N" when it is absent.
            string estadoOpcional = Motor.LeerConfiguracion(6165, "N");

            // A row counts only when the subprogram's state equals the program's state and both
            // are 'F'. If only one of them is 'F', N is 0 and the method returns true.
            dcSelDatos.CommandText = 
                "   SELECT COUNT(1) N " +
                "                            FROM PROGRAMA_TBS PR " +
                "                            INNER JOIN SUBPROGRAMA_TBS SPR ON SPR.CODPROGRAMA = PR.CODPROGRAMA AND SPR.CODESTADO = PR.ESTADO " +
                "                            WHERE PR.CODPROGRAMA = " + CodPrograma.ToString() + " AND " +
                "                                  SPR.CODSUBPROGRAMA = " + CodSubPrograma.ToString() + " AND" +
                "                                  PR.ESTADO IN  ('F') AND" +
                "                                  SPR.CODESTADO IN ('F')";
            
            
            N = Int64.Parse(Motor.LeerEscalar(dcSelDatos, 0).ToString());

            // Returns false only for a finalized pair when the setting is not exactly "S"; the
            // comparison is case-sensitive.
            if (N > 0)
                if (estadoOpcional.Equals("S"))// Estado opcional para dejar inscribir aunque el programa este finalizado
                    return true;
                else
                    return false;
            else
                return true;
        }

        public DateTime ObtenerFechaFinSubPrograma(decimal CodPrograma)
        {
            // Reads FECHAFIN from Subprograma_TBS, matching the argument against the
            // CodSubprograma column.
            dcSelDatos.CommandText =
                "SELECT FECHAFIN " +
                        "FROM Subprograma_TBS " +
                        "WHERE CodSubprograma =" + Motor.CrearParam(dcSelDatos, "CodSubprograma", CodPrograma);

            DateTime Fecha = (DateTime)Motor.LeerEscalar(dcSelDatos, DateTime.MinValue);

            return Fecha;               

        }

        public DateTime ObtenerFechaInscripcion(decimal CodPrograma, string Campo)
        {
            // Campo becomes a column name in the query text, so only identifier-shaped values
            // pass. For example, "FechaIni" is accepted, while null or "a;b" returns
            // DateTime.MinValue without a query.
            if (Campo == null || !Regex.IsMatch(Campo, "^[A-Za-z_][A-Za-z0-9_]*$"))
                return DateTime.MinValue;

            dcSelDatos.CommandText =
                "SELECT " + Campo + " " +
                        "FROM Subprograma_TBS " +
                        "WHERE CodSubprograma =" + Motor.CrearParam(dcSelDatos, "CodSubprograma", CodPrograma);

            // The cast succeeds only when the value read is a DateTime.
            DateTime Fecha = (DateTime)Motor.LeerEscalar(dcSelDatos, DateTime.MinValue);

            return Fecha;
        }

        public string ObtenerCodPrograma(decimal CodSubPrograma)
        {
            dcSelDatos.CommandText =
                "select codprograma from subprograma_tbs " +
                " where codsubprograma = " + Motor.CrearParam(dcSelDatos, "CodSubPrograma", CodSubPrograma);

            // The program code is returned as text, which is the form the string-typed
            // ControlInscrito accepts.
            string CodPrograma = Motor.LeerEscalar(dcSelDatos, 0).ToString();

            return CodPrograma;
        }
        
        public bool ControlCupo(decimal CodPrograma, decimal CodSubPrograma)
        {

            dcSelDatos.CommandText =
                " Select count(*)Inscritos from Inscripcion_TBS " +
                " Where CodPrograma = " + Motor.CrearParam(dcSelDatos, "CodPrograma", CodPrograma)+
                " and CodSubPrograma = " + Motor.CrearParam(dcSelDatos, "CodSubPrograma", CodSubPrograma);
            // Counts enrollments for this program and subprogram pair only.
            decimal Inscritos = decimal.Parse(Motor.LeerEscalar(dcSelDatos, 0).ToString());

            // When nobody is enrolled yet, the quota is not read and enrollment is allowed.
            if (Inscritos == decimal.Zero)
                return true;
            else
            {
                // These parameter names are distinct from the count query's names because both
                // queries run on the same command.
                dcSelDatos.CommandText =
                     "Select Cupo From SubPrograma_TBS " +
                     " Where CodPrograma = " + Motor.CrearParam(dcSelDatos, "CodPrograma1", CodPrograma) +
                     " and CodSubPrograma = " + Motor.CrearParam(dcSelDatos, "CodSubPrograma1", CodSubPrograma);
                decimal Cupo = decimal.Parse(Motor.LeerEscalar(dcSelDatos, 0).ToString());

                // A Cupo of 0 means there is no limit. Example: with 12 enrolled, Cupo 12 gives
                // false, Cupo 20 gives true and Cupo 0 gives true.
                if (Inscritos < Cupo || Cupo == decimal.Zero)
                    return true;
                else                   
                    return false;
            }
        }

        public bool ControlInscribe(decimal CodPrograma, decimal CodSubPrograma)
        {
            // Reads the options of the subprogram's own state, not the program's state.
            dcSelDatos.CommandText =
                "select ES.Opciones from SubPrograma_TBS SP, Estado_TBS ES " +
                " where SP.CodEstado=ES.CodEstado " +
                " And SP.CodPrograma = " + Motor.CrearParam(dcSelDatos, "CodPrograma", CodPrograma)+
                " and SP.CodSubPrograma = " + Motor.CrearParam(dcSelDatos, "CodSubPrograma", CodSubPrograma);

            int Opciones = int.Parse(Motor.LeerEscalar(dcSelDatos, 0).ToString());

            // Example: Opciones 3 (binary 11) includes bit 1 and returns true; Opciones 2 returns
            // false.
            if ((Opciones & INSCRIBE) == INSCRIBE)
                return true;
            else
                return false;
        }

        public bool ControlInscrito(string CodPrograma,string CodSubPrograma,string NumDocInscrito)
        {
            dcSelDatos.CommandText =
                " Select count(*)Inscritos from Inscripcion_TBS " +
                " Where CodPrograma = " + Motor.CrearParam(dcSelDatos, "CodPrograma", CodPrograma)
                + " And CodSubPrograma = " + Motor.CrearParam(dcSelDatos, "CodSubPrograma", CodSubPrograma)
                + " And NumDocInscrito=" + Motor.CrearParam(dcSelDatos, "NumDocInscrito", NumDocInscrito);

            decimal Inscritos = decimal.Parse(Motor.LeerEscalar(dcSelDatos, 0).ToString());

            // True means the document is not yet enrolled in this subprogram, so enrollment may
            // proceed.
            if (Inscritos == decimal.Zero)
                return true;
            else
                return false;
        }

        public decimal TipoDocParticipante(string NumDocParticipante)
        {
            // The argument is compared against the CodEmpleado column of Empleado_TPP.
            dcSelDatos.CommandText =
                " Select CodTipoDocumento from Empleado_TPP " +
                " Where CodEmpleado = " + Motor.CrearParam(dcSelDatos, "NumDocParticipante", NumDocParticipante);

            decimal CodTipoDocumento = decimal.Parse(Motor.LeerEscalar(dcSelDatos, 0).ToString());

            return CodTipoDocumento; 
        }

        public string NombreParticipante(string NumDocParticipante)
        {
            dcSelDatos.CommandText =
                " Select Empleado from Empleado_VIPP " +
                " Where CodEmpleado = " + Motor.CrearParam(dcSelDatos, "NumDocParticipante", NumDocParticipante);

            string Nombre = Motor.LeerEscalar(dcSelDatos, 0).ToString();

            // The name is truncated to 40 characters, so a 50-character name returns its first 40.
            if (Nombre.Length > 40)
                return Nombre.Substring(0, 40);
            else
                return Nombre;
        }

        public string ObtenerNumeroDocumento(decimal CodEmpleado)
        {
            dcSelDatos.CommandText =
                "select NumDocumento from Empleado_TPP " +
                " where CodEmpleado = " + Motor.CrearParam(dcSelDatos, "CodEmpleado", CodEmpleado);

            // Unlike the other lookups, the second argument to LeerEscalar here is an empty
            // string.
            string NumDocumento = Motor.LeerEscalar(dcSelDatos, "").ToString();

            return NumDocumento;
        }

        public DataTable Datos
        {
            get
            {
                // Throws NullReferenceException if read before ObtenerInfoBasicaEmpleado, because
                // the DataSet is still null.
                return dsDatosEmpleado.Tables["DatosEmpleado"];
            }
        }

        /// <summary>
        /// The connection and three commands are disposed only when disposing is true; the fields
        /// are nulled in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSel.Dispose();
                dcIns.Dispose();
                dcDel.Dispose();
            }

            cnBD = null;
            dcSel = null;
            dcIns = null;
            dcDel = null;

            base.Dispose(disposing);
        }
    }
}
