/*
 * Reads and writes emergency-network records (table REDEMERGENCIA_TSS) and the entities linked to
 * each network (REDEMERGENCIAENTIDAD_TSS). The constructor opens nothing but builds one
 * connection, binds every command to it, and prepares fixed SQL for the main table once. Each
 * public operation first calls Motor.Seguridad.Permiso with the table and an action letter (I, U,
 * S, D), then runs its command, then writes a summary to Motor.Auditoria.Pista. Query results land
 * in the shared dsPrincipal dataset and are read back through the DataSource properties, so a load
 * call must come before the matching property is read.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    public class RedEmergenciaBD : BaseBD
    {
        /// <summary>
        /// Holds the tables filled by Seleccionar and CargarEntidades. DataSource and
        /// DataSourceEntidades read them back by table name.
        /// </summary>
        private RedEmergenciaDs dsPrincipal;
        private IDbCommand dcIns;
        /// <summary>
        /// Shared by InsertarEntidad and EliminarEntidad. Each call rewrites its text and clears
        /// its parameters first.
        /// </summary>
        private IDbCommand dcInsDatos;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Despite its name, this command carries the entity query built in CargarEntidades.
        /// </summary>
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;

        /// <summary>
        /// Only read by DataSourceFiltro. Nothing in this class assigns it.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Every command is created on the single cnBD connection. Each adapter wraps one select
        /// command, so loading through an adapter runs whatever text that command holds at the
        /// time.
        /// </summary>
        public RedEmergenciaBD(EVROLIN.HG.BD.Motor MotorBD) : base (MotorBD)
        {
            dsPrincipal = new RedEmergenciaDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // The marker returned by CrearParam is spliced into the SQL here. Insertar,
            // Actualizar, Seleccionar and Borrar later supply only values, through ValorParam,
            // under the same names.
            dcIns.CommandText = "Insert into REDEMERGENCIA_TSS(CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, FECHAREALIZACION) values(" + Motor.CrearParam(dcIns, "CODREGISTRO") + "," + Motor.CrearParam(dcIns, "CODSECCIONAL") + "," + Motor.CrearParam(dcIns, "CODCIUDAD") + "," + Motor.CrearParam(dcIns, "CODEDIFICIO") + "," + Motor.CrearParam(dcIns, "FECHAREALIZACION") + ")";
            dcUpd.CommandText = "Update REDEMERGENCIA_TSS set CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", FECHAREALIZACION=" + Motor.CrearParam(dcUpd, "FECHAREALIZACION") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
            dcDel.CommandText = "Delete from REDEMERGENCIA_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");
            dcSel.CommandText = "Select CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, FECHAREALIZACION from REDEMERGENCIA_TSS  where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
            
        }

        /// <summary>
        /// With disposing true, the connection, dataset and commands are disposed. The references
        /// are set to null in either case, then the base class finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsPrincipal.Dispose();

                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }

            cnBD = null;
            dsPrincipal = null;

            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts one entity row. It rebuilds the SQL on every call, with each value bound at
        /// creation through the three-argument CrearParam.
        /// </summary>
        public void InsertarEntidad(object oCodigoRegistro, object oCodigoRed, object oEvento, object oTipoEntidad, object oEntidad, object oCodCiudad, object oDireccion, object oTelefono, object oExtension)
        {
            Motor.Seguridad.Permiso("REDEMERGENCIAENTIDAD_TSS ", "I");

      
            // Clearing is needed because dcInsDatos keeps the parameters from the previous insert
            // or delete. Without it, stale parameters would pile up on the command.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO REDEMERGENCIAENTIDAD_TSS (CODENTIDAD, CODREDEMERGENCIA, EVENTO, TIPOENTIDAD, ENTIDAD, CODCIUDAD, DIRECCION, TELEFONO, EXTENSION) "
                                                                    +" VALUES (" + Motor.CrearParam(dcInsDatos, "CODENTIDAD", oCodigoRegistro)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "CODREDEMERGENCIA", oCodigoRed)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "EVENTO", oEvento)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "TIPOENTIDAD", oTipoEntidad)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "ENTIDAD", oEntidad)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "CODCIUDAD", oCodCiudad)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "DIRECCION", oDireccion)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "TELEFONO", oTelefono)
                                                                                 + ", " + Motor.CrearParam(dcInsDatos, "EXTENSION", oExtension)

                                                      + ")";


            // The audit summary is built only after this execution. A null argument therefore
            // throws on ToString after the row has already been written.
            Motor.EjecutarNoQuery(dcInsDatos);

            
            // For example, arguments 7, 2, "E", 1, "Bomberos", 11001, "Cra 1", 555, 12 give
            // "CODENTIDAD=7,CODREDEMERGENCIA=2,EVENTO=E,TIPOENTIDAD=1,ENTIDAD=Bomberos,CODCIUDAD=11001,DIRECCION=Cra
            // 1,TELEFONO=555,EXTENSION=12".
            string s = string.Format("CODENTIDAD={0},CODREDEMERGENCIA={1}," +
                                 "EVENTO={2},TIPOENTIDAD={3}," +
                                 "ENTIDAD={4},CODCIUDAD={5}," +
                                 "DIRECCION={6},TELEFONO={7}," +
                                 "EXTENSION={8}"
                                , oCodigoRegistro.ToString(),oCodigoRed.ToString()
                                , oEvento.ToString(),oTipoEntidad.ToString()
                                , oEntidad.ToString(),oCodCiudad.ToString()
                                , oDireccion.ToString(),oTelefono.ToString()
                                , oExtension.ToString());


            Motor.Auditoria.Pista("SO", "REDEMERGENCIAENTIDAD_TSS ", "I", s);



        }

        /// <summary>
        /// Adds one network row through the prepared dcIns. The audit text is built before the
        /// permission check, so a null argument throws before anything runs.
        /// </summary>
        public void Insertar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object FECHAREALIZACION)
        {
            // For example, 5, 1, 11001, 3 and a date give " CODREGISTRO=5 CODSECCIONAL=1
            // CODCIUDAD=11001 CODEDIFICIO=3 FECHAREALIZACION=" followed by the date's ToString
            // text.
            string s = " CODREGISTRO=" + CODREGISTRO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " FECHAREALIZACION=" + FECHAREALIZACION.ToString() + "";

            Motor.Seguridad.Permiso("REDEMERGENCIA_TSS", "I");
            Motor.ValorParam(dcIns, "CODREGISTRO", CODREGISTRO);
            Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
            Motor.ValorParam(dcIns, "FECHAREALIZACION", FECHAREALIZACION);

            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SO", "REDEMERGENCIA_TSS", "I", s);
        }

        /// <summary>
        /// Overwrites every column except the key for the row whose CODREGISTRO matches. All five
        /// values are required, because each one is written.
        /// </summary>
        public void Actualizar(object CODREGISTRO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object FECHAREALIZACION)
        {
            string s = " CODREGISTRO=" + CODREGISTRO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " FECHAREALIZACION=" + FECHAREALIZACION.ToString() + "";

            Motor.Seguridad.Permiso("REDEMERGENCIA_TSS", "U");
            Motor.ValorParam(dcUpd, "CODREGISTRO", CODREGISTRO);
            Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
            Motor.ValorParam(dcUpd, "FECHAREALIZACION", FECHAREALIZACION);

            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "REDEMERGENCIA_TSS", "U", s);
        }

        /// <summary>
        /// Loads the matching network row into the REDEMERGENCIA_TSS table of dsPrincipal through
        /// daDatos, whose select command is dcSel.
        /// </summary>
        public void Seleccionar(decimal CodRegistro)
        {
            string s = " CodRegistro=" + CodRegistro.ToString() + "";

            Motor.Seguridad.Permiso("REDEMERGENCIA_TSS", "S");
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            Motor.CargarDatos(dsPrincipal, daDatos, "REDEMERGENCIA_TSS");
            Motor.Auditoria.Pista("SO", "REDEMERGENCIA_TSS", "S", s);
        }

    

        /// <summary>
        /// Removes the network row with this code through the prepared dcDel, then records the code
        /// in the audit trail.
        /// </summary>
        public void Borrar(decimal CodRegistro)
        {
            string s = " CodRegistro=" + CodRegistro.ToString() + "";
          
            Motor.Seguridad.Permiso("REDEMERGENCIA_TSS", "D");
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);

            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "REDEMERGENCIA_TSS", "D", s);
        }

      
        /// <summary>
        /// Builds a new command on cnBD on each call; the caller owns it. Its text holds only
        /// condition fragments, each led by " AND ", one for each argument whose ToString is not
        /// empty.
        /// </summary>
        public IDbCommand CargarFiltro(object CodSeccional,
                                      object CodCiudad, object CodEdificio)
        {
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            {
                   
                // CodSeccional is bound under the name CODEMPRESA and compared with the CODEMPRESA
                // column. For example, arguments "4", "", "" yield only " AND CODEMPRESA = " plus
                // the parameter marker.
                if (CodSeccional.ToString() != "")
                    dcFiltro.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dcFiltro, "CODEMPRESA", CodSeccional.ToString());
                // The city and building conditions take whatever fragment DividirParaLike returns
                // for the CODCIUDAD and CODCENTROTRABAJO columns. That fragment is appended after
                // " AND ".
                if (CodCiudad.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dcFiltro);
                if (CodEdificio.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODCENTROTRABAJO", dcFiltro);

                return dcFiltro;
            }

        }

        /// <summary>
        /// Returns the Filtro table of dsFiltro.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }

        public DataTable DataSource
        {
            get
            {
                return dsPrincipal.Tables["REDEMERGENCIA_TSS"];
            }
        }

        /// <summary>
        /// Loads every entity of one network into the REDEMERGENCIAENTIDAD_TSS table of
        /// dsPrincipal, through daDatosFecha.
        /// </summary>
        public void CargarEntidades(decimal oCodRed)
        {
            Motor.Seguridad.Permiso("REDEMERGENCIAENTIDAD_TSS", "S");
            dcSelFechas.Parameters.Clear();
            // The LEFT JOIN keeps entities whose CODCIUDAD has no match in CIUDAD_TH. For those
            // rows the CIUDAD column comes back null.
            dcSelFechas.CommandText = "SELECT t.CODENTIDAD, t.CODREDEMERGENCIA, t.EVENTO, t.TIPOENTIDAD, t.ENTIDAD, t.CODCIUDAD, t2.CIUDAD, t.DIRECCION, t.TELEFONO, t.EXTENSION " +
                                     "from  REDEMERGENCIAENTIDAD_TSS  t LEFT JOIN CIUDAD_TH t2 ON (t.CODCIUDAD = t2.CODCIUDAD)  \r\n"+
                "                where CODREDEMERGENCIA = " + Motor.CrearParam(dcSelFechas, "CODREDEMERGENCIA", oCodRed);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "REDEMERGENCIAENTIDAD_TSS");
        }

        public DataTable DataSourceEntidades
        {
            get
            {
                return dsPrincipal.Tables["REDEMERGENCIAENTIDAD_TSS"];
            }
        }

        /// <summary>
        /// Deletes one entity by its CODENTIDAD. It reuses dcInsDatos, so its text and parameters
        /// are replaced here.
        /// </summary>
        public void EliminarEntidad(object oCodEntidad)
        {
            Motor.Seguridad.Permiso("REDEMERGENCIAENTIDAD_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM REDEMERGENCIAENTIDAD_TSS  " +
                " WHERE CODENTIDAD = " + Motor.CrearParam(dcInsDatos, "CODENTIDAD", oCodEntidad);

            Motor.EjecutarNoQuery(dcInsDatos);

            // Built after the delete has run. A null oCodEntidad therefore fails only once the
            // statement has already executed.
            string s = string.Format("CODENTIDAD={0}", oCodEntidad.ToString());

            Motor.Auditoria.Pista("SO", "REDEMERGENCIAENTIDAD_TSS ", "D", s);
        }

    }
}
