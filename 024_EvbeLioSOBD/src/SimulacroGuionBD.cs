/*
 * Reads and writes simulation script rows (SIMULACROGUION_TSS) and their activity rows
 * (SIMULACROGUIONACT_TSS) through the Motor given to the base class. The constructor opens one
 * connection object, binds the commands to it, wraps the select commands in data adapters, and
 * fixes the text of the script delete and the joined script select. The activity insert, select
 * and delete rebuild their text and parameters on each call. Every method that runs a statement
 * calls Motor.Seguridad.Permiso first, and the writes and Seleccionar then record an audit entry
 * with Motor.Auditoria.Pista.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.SO.BD;
using System.Data;

namespace EvbeLio.SO.BD
{
    public class SimulacroGuionBD: BaseBD
    {

        /// <summary>
        /// Holds the tables this class loads: SIMULACROGUION_TSS from Seleccionar and
        /// SIMULACROGUIONACT_TSS from CargarActividad.
        /// </summary>
        private SimulacroGuionDs dsPrincipal;

        private IDbCommand dcIns;

        /// <summary>
        /// Shared by InsertarActividad and EliminarActividad. Each one clears the parameters and
        /// replaces the text before running, so the last call decides what the command holds.
        /// </summary>
        private IDbCommand dcInsDatos;

        private IDbCommand dcUpd;

        private IDbCommand dcDel;

        private IDbCommand dcSel;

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
        /// Nothing in this class assigns this field, and DataSourceFiltro reads it, so a caller
        /// must set it before using that property.
        /// </summary>
        public DataSet dsFiltro;

        public SimulacroGuionBD(Motor MotorBD) : base(MotorBD)
        {

               dsPrincipal=new SimulacroGuionDs();
               // Every command created here, and the one CargarFiltro returns, runs on this single
               // connection.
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


            // Fixed delete used by Borrar, which only sets the parameter value before running it.
            dcDel.CommandText = "Delete from SIMULACROGUION_TSS " +
                                " where " +
                                 "CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");

            // Filters on the planning row's CODREGISTRO (t1), not the script's. The code passed to
            // Seleccionar therefore returns every script row joined to that planning record, with
            // the planning columns beside each script code.
            dcSel.CommandText = "Select t.CodRegistro, t1.FechaElaboracion, t1.CodSeccional, t1.CodCiudad, t1.CodEdificio, t1.EventoSimular from SIMULACROGUION_TSS t INNER JOIN SIMULACROPLANEACION_TSS t1 ON (t.CODPLANEACION = t1.CODREGISTRO) where t1.CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");

        }



          /// <summary>
          /// Managed objects are disposed only when disposing is true. The fields are set to null
          /// in both cases before the base class runs its own cleanup.
          /// </summary>
          protected override void  Dispose(bool disposing)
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


              }//Fin if Disposing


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
          }//Fin Dispose


          public void Seleccionar(decimal CodRegistro)
          {
            string oid = " CodRegistro=" + CodRegistro.ToString();
            // The permission check runs before the parameter is set and the data is loaded.
            // Because Pista comes last, the audit entry is written only if the load returns
            // without throwing.
            Motor.Seguridad.Permiso("SIMULACROGUION_TSS", "S");
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            Motor.CargarDatos(dsPrincipal, daDatos, "SIMULACROGUION_TSS");
            Motor.Auditoria.Pista("SO", "SIMULACROGUION_TSS", "S", oid);
        }//Fin Seleccionar





           public void Borrar(decimal CodRegistro)
           {
            string oid = " CodRegistro=" + CodRegistro.ToString();
            Motor.Seguridad.Permiso("SIMULACROGUION_TSS", "D");
                Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
                // If the delete throws, no audit entry is written, because Pista runs after it.
                Motor.EjecutarNoQuery(dcDel);
                 Motor.Auditoria.Pista("SO", "SIMULACROGUION_TSS", "D", oid);
           }//Fin Borrar

        public IDbCommand CargarFiltro(object CodSeccional, object CodCiudad, object CodEdificio)
        {
            // Returns a new command to the caller. Its text holds only the AND clauses added
            // below, so the caller must put a query ending in a WHERE condition in front of it.
            IDbCommand dc = Motor.CrearCommand(cnBD);
            {

              
         
                // Each filter is added only when the value's text is not empty, and a null
                // argument throws on ToString. Example: CodSeccional 3 with the other two empty
                // gives " AND CODSECCIONAL = " followed by the parameter marker.
                if (CodSeccional.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND CODSECCIONAL = " + Motor.CrearParam(dc, "CODSECCIONAL", CodSeccional.ToString()) + "";
                // The city and building values go through DividirParaLike, which builds the
                // condition text and adds its parameters to dc.
                if (CodCiudad.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dc);
                if (CodEdificio.ToString() != "")
                    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", dc);


                return dc;

            }//Fin using
        }//Fin CargarFiltro

        public DataTable DataSourceFiltro
        {
            get
            {
                // Throws if dsFiltro is still null, and returns null if it has no table named
                // Filtro.
                return dsFiltro.Tables["Filtro"];
            }//Fin get
        }//Fin DataSourceFiltro



        public DataTable DataSource
        {
            get
            {
                // Holds rows only after Seleccionar has loaded this table. Until then the name
                // lookup returns null.
                return dsPrincipal.Tables["SIMULACROGUION_TSS"];
            }//Fin get
        }//Fin DataSource



        public void InsertarActividad(object oCodigoRegistro, object oCodigoSimulacro, object oFechaHora,
            object oMensaje, object oIdentificacionResponsable, object oNombreResponsable, object oDirigido, object oOtroCual, object oMedioEnvio, object oAcciones)
        {

            Motor.Seguridad.Permiso("SIMULACROGUIONACT_TSS ", "I");
            // The command is reused, so clearing first drops parameters left by an earlier insert
            // or by EliminarActividad.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO SIMULACROGUIONACT_TSS (CODREGISTRO, CODSIMULACRO, FechaHora, Mensaje, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, Dirigido, OtroCual, MedioEnvio, Acciones) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODSIMULACRO", oCodigoSimulacro)
                + ", " + Motor.CrearParam(dcInsDatos, "FechaHora", oFechaHora) + ", " + Motor.CrearParam(dcInsDatos, "Mensaje", oMensaje) + ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACIONRESPONSABLE", oIdentificacionResponsable) + ", " + Motor.CrearParam(dcInsDatos, "NOMBRERESPONSABLE", oNombreResponsable) + 
                 ", " + Motor.CrearParam(dcInsDatos, "Dirigido", oDirigido) + ", " +
                 Motor.CrearParam(dcInsDatos, "OtroCual", oOtroCual) + ", " + Motor.CrearParam(dcInsDatos, "MedioEnvio", oMedioEnvio) + ", " +
                 Motor.CrearParam(dcInsDatos,"Acciones", oAcciones) +")";

           
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text calls ToString on every argument, so none may be null. It is built
            // only after the insert has already run.
            string oid = string.Format("CODREGISTRO={0},CODSIMULACRO={1},FechaHora={2},Mensaje={3},IDENTIFICACIONRESPONSABLE={4},NOMBRERESPONSABLE={5},Dirigido={6},OtroCual={7},MedioEnvio={8},Acciones={9}",
                oCodigoRegistro.ToString(), oCodigoSimulacro.ToString(), oFechaHora.ToString(), oMensaje.ToString(), oIdentificacionResponsable.ToString(), oNombreResponsable.ToString(), oDirigido.ToString(),oOtroCual.ToString(), oMedioEnvio.ToString(),oAcciones.ToString()
                );
            Motor.Auditoria.Pista("SO", "SIMULACROGUIONACT_TSS ", "I", oid);
        }//Fin InsertarActividad


        public void CargarActividad(decimal oCodigoLista)
        {
            Motor.Seguridad.Permiso("SIMULACROGUIONACT_TSS", "S");

            dcSelFechas.Parameters.Clear();
            // The text and parameters are rebuilt on each call. daDatosFecha was created over this
            // command in the constructor, so loading through it runs this select.
            dcSelFechas.CommandText = "SELECT CODREGISTRO, CODSIMULACRO, FechaHora, Mensaje, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, Dirigido, OtroCual, MedioEnvio, Acciones\r\n\t\t\t\tfrom  SIMULACROGUIONACT_TSS\r\n                where CODSIMULACRO = " + Motor.CrearParam(dcSelFechas, "CODSIMULACRO", oCodigoLista);
           
            // Rows go into the SIMULACROGUIONACT_TSS table of dsPrincipal. This read writes no
            // audit entry.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "SIMULACROGUIONACT_TSS");
            
        }//Fin CargarActividad
        public DataTable DataSourceActividad
        {
            get
            {
                // Filled by CargarActividad with the activities of the last CODSIMULACRO it
                // loaded.
                return dsPrincipal.Tables["SIMULACROGUIONACT_TSS"];
            }//Fin get 
        }//Fin DataSourceActividad


        public void EliminarActividad(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("SIMULACROGUIONACT_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            // Deletes by the activity row's own CODREGISTRO, not by CODSIMULACRO, so one call
            // removes only rows with that code.
            dcInsDatos.CommandText = "DELETE FROM SIMULACROGUIONACT_TSS " +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);

            string oid = string.Format("CODREGISTRO={0}",
                oCodRegistro.ToString()
                );


            Motor.Auditoria.Pista("SO", "SIMULACROGUIONACT_TSS ", "D", oid);
        }//Fin EliminarActividad

    }//Fin Clase
}//Fin Namespace
