/*
 * Reads and writes rows of the Direccion_TH address table through the Motor engine. Inserts and
 * updates take each address component as a separate value. Deletion first finds the address code
 * on the owning Terceros_TCL row. New keys are computed from the current maximum CodDireccion.
 * Every command the class creates is bound to the single connection opened in the constructor.
 * Per-call commands live inside using blocks, while the prepared commands last as long as the
 * object and are released in Dispose.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.OracleClient;
using EVROLIN.HG.Comun;


namespace EvbeLio.CL.BD
{
    public class DireccionBD : EVROLIN.HG.BD.BaseBD
    {
        private IDbCommand dcSel;
        private IDbCommand dcInsert;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Created once in the constructor and shared by every command in this class, prepared or
        /// per-call; Dispose releases it.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Builds the prepared commands once. Motor.CrearParam returns the placeholder text that is
        /// spliced into the SQL and registers a parameter of that name on the command passed to it.
        /// That is why DeleteDireccion can later fill CODDIRECCION on dcDel with ValorParam instead
        /// of rebuilding the statement.
        /// </summary>
        public DireccionBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            dcInsert = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);


            // The column list and the placeholder list must stay in the same order, fourteen
            // entries each, with the key CODDIRECCION first.
            dcInsert.CommandText = "INSERT INTO Direccion_TH  (CODDIRECCION, CODTIPOVIAPRINCIPAL, NUMVIAPRINCIPAL, CODLETRAVIAPRINCIPAL,\r\n" +
                                                            "                                                             CODPREFIJO, CODLETRAPREFIJO, CODORIENTACIONVIAPRINCIPAL, NUMVIASECUNDARIA,\r\n" +
                                                            "                                                             CODLETRAVIASECUNDARIA, CODSUFIJO, CODLETRASUFIJO, NUMPLACA, CODORIENTACIONVIASECUNDARIA,\r\n" +
                                                            "                                                             COMPLEMENTO) VALUES (" + Motor.CrearParam(dcInsert, "CODDIRECCION") + "," + Motor.CrearParam(dcInsert, "CODTIPOVIAPRINCIPAL") + "," + Motor.CrearParam(dcInsert, "NUMVIAPRINCIPAL") + "," +
                                                            Motor.CrearParam(dcInsert, "CODLETRAVIAPRINCIPAL") + "," + Motor.CrearParam(dcInsert, "CODPREFIJO") + "," + Motor.CrearParam(dcInsert, "CODLETRAPREFIJO") + "," +
                                                            Motor.CrearParam(dcInsert, "CODORIENTACIONVIAPRINCIPAL") + "," + Motor.CrearParam(dcInsert, "NUMVIASECUNDARIA") + "," + Motor.CrearParam(dcInsert, "CODLETRAVIASECUNDARIA") + "," +
                                                            Motor.CrearParam(dcInsert, "CODSUFIJO") + "," + Motor.CrearParam(dcInsert, "CODLETRASUFIJO") + "," + Motor.CrearParam(dcInsert, "NUMPLACA") + "," +
                                                            Motor.CrearParam(dcInsert, "CODORIENTACIONVIASECUNDARIA") + "," + Motor.CrearParam(dcInsert, "COMPLEMENTO") + ")";



            // The SET list covers the thirteen non-key columns and CODDIRECCION appears only in
            // the WHERE clause, so this statement never changes a row's key.
            dcUpd.CommandText = "UPDATE Direccion_TH SET CODTIPOVIAPRINCIPAL=" + Motor.CrearParam(dcInsert, "CODTIPOVIAPRINCIPAL") + ", NUMVIAPRINCIPAL=" +
                                   Motor.CrearParam(dcInsert, "NUMVIAPRINCIPAL") + ", CODLETRAVIAPRINCIPAL=" + Motor.CrearParam(dcInsert, "CODLETRAVIAPRINCIPAL") +
                                   ", CODPREFIJO=" + Motor.CrearParam(dcInsert, "CODPREFIJO") + ", CODLETRAPREFIJO=" + Motor.CrearParam(dcInsert, "CODLETRAPREFIJO") +
                                   ", CODORIENTACIONVIAPRINCIPAL=" + Motor.CrearParam(dcInsert, "CODORIENTACIONVIAPRINCIPAL") + ", NUMVIASECUNDARIA=" + Motor.CrearParam(dcInsert, "NUMVIASECUNDARIA") +
                                   ", CODLETRAVIASECUNDARIA=" + Motor.CrearParam(dcInsert, "CODLETRAVIASECUNDARIA") + ", CODSUFIJO=" + Motor.CrearParam(dcInsert, "CODSUFIJO") +
                                   ", CODLETRASUFIJO=" + Motor.CrearParam(dcInsert, "CODLETRASUFIJO") + ", NUMPLACA=" + Motor.CrearParam(dcInsert, "NUMPLACA") + ", CODORIENTACIONVIASECUNDARIA=" +
                                    Motor.CrearParam(dcInsert, "CODORIENTACIONVIASECUNDARIA") + ", COMPLEMENTO=" + Motor.CrearParam(dcInsert, "COMPLEMENTO") +
                                   " where CODDIRECCION=" + Motor.CrearParam(dcUpd, "CODDIRECCION");

            
            // Kept for the object's lifetime; its CODDIRECCION parameter is refilled by
            // DeleteDireccion before each run.
            dcDel.CommandText = "Delete from Direccion_TH WHERE CODDIRECCION=" + Motor.CrearParam(dcDel, "CODDIRECCION");

            dcSel.CommandText = "";
        }

        /// <summary>
        /// When disposing is true, the connection and the four prepared commands are disposed. The
        /// fields are nulled in both cases before the base class runs its own cleanup, so any later
        /// call on this instance meets null fields.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSel.Dispose();
                dcInsert.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
            }
            cnBD = null;
            dcSel = null;
            dcInsert = null;
            dcUpd = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserts one address row on a fresh command built per call, binding each value through
        /// the CrearParam overload that takes a value. No key is generated here: the caller must
        /// supply oCodDireccion, for example from CrearCodigoDireccion.
        /// </summary>
        public void Insertar(object oCodDireccion, object oCodTipoViaprincipal, object oNumviaprincipal, object oCodLetraViaPrincipal, object oCodPrefijo, object oCodLetraPrefijo, object oCodOrientacionViaPrincipal,
                                object oNumViaSecundaria, object oCodLetraViaSecundaria, object oCodSufijo, object oCodLetraSufijo, object oNumPlaca, object oCodOrientacionViaSecundaria, object oComplemento)
        {
            using (IDbCommand dcInserta = Motor.CrearCommand(cnBD))
            {
                dcInserta.CommandText = "INSERT INTO Direccion_TH\r\n" +
                                            "                                            (CodDireccion, CodTipoViaPrincipal, NumViaPrincipal,CodLetraViaPrincipal, CodPrefijo, CodLetraPrefijo, CodOrientacionViaPrincipal, NumViaSecundaria, CodLetraViaSecundaria, CodSufijo, CodLetraSufijo, NumPlaca, CodOrientacionViaSecundaria, Complemento)\r\n" +
                                            "                                            VALUES(" + Motor.CrearParam(dcInserta, "CodDireccion", oCodDireccion) + "," + Motor.CrearParam(dcInserta, "CodTipoViaPrincipal", oCodTipoViaprincipal) + "," + Motor.CrearParam(dcInserta, "NumViaPrincipal", oNumviaprincipal) + "," + Motor.CrearParam(dcInserta, "CodLetraViaPrincipal", oCodLetraViaPrincipal) + "," + Motor.CrearParam(dcInserta, "CodPrefijo", oCodPrefijo) + "," + Motor.CrearParam(dcInserta, "CodLetraPrefijo", oCodLetraPrefijo) + "," +
                                            Motor.CrearParam(dcInserta, "CodOrientacionViaPrincipal", oCodOrientacionViaPrincipal) + "," + Motor.CrearParam(dcInserta, "NumViaSecundaria", oNumViaSecundaria) + "," + Motor.CrearParam(dcInserta, "CodLetraViaSecundaria", oCodLetraViaSecundaria) + "," + Motor.CrearParam(dcInserta, "CodSufijo", oCodSufijo) + "," + Motor.CrearParam(dcInserta, "CodLetraSufijo", oCodLetraSufijo) + "," + Motor.CrearParam(dcInserta, "NumPlaca", oNumPlaca) + "," + Motor.CrearParam(dcInserta, "CodOrientacionViaSecundaria", oCodOrientacionViaSecundaria) + "," +
                                            Motor.CrearParam(dcInserta, "Complemento", oComplemento) + ")";

                // The insert is executed through the scalar reader; the returned object is only
                // converted to text and is not passed back to the caller.
                object dato = Motor.LeerEscalar(dcInserta, "");
                String sTemp = dato.ToString();
            }
        }

        /// <summary>
        /// Overwrites all thirteen non-key columns of the row whose CodDireccion equals
        /// oCodDireccion, using a fresh per-call command. Every column in the SET list is written,
        /// so callers must pass the current values for the components they do not mean to change.
        /// </summary>
        public void Actualizar(object oCodDireccion, object oCodTipoViaprincipal, object oNumviaprincipal, object oCodLetraViaPrincipal, object oCodPrefijo, object oCodLetraPrefijo, object oCodOrientacionViaPrincipal,
                               object oNumViaSecundaria, object oCodLetraViaSecundaria, object oCodSufijo, object oCodLetraSufijo, object oNumPlaca, object oCodOrientacionViaSecundaria, object oComplemento)
        {

            using (IDbCommand dcUpdate = Motor.CrearCommand(cnBD))
            {
                dcUpdate.CommandText = "Update Direccion_TH SET " +
                                       " CodTipoViaprincipal = " + Motor.CrearParam(dcUpdate, "CodTipoViaprincipal", oCodTipoViaprincipal) +
                                       ", Numviaprincipal = " + Motor.CrearParam(dcUpdate, "Numviaprincipal", oNumviaprincipal) +
                                       ", CodLetraViaPrincipal = " + Motor.CrearParam(dcUpdate, "CodLetraViaPrincipal", oCodLetraViaPrincipal) +
                                       ", CodPrefijo = " + Motor.CrearParam(dcUpdate, "CodPrefijo", oCodPrefijo) +
                                       ", CodLetraPrefijo = " + Motor.CrearParam(dcUpdate, "CodLetraPrefijo", oCodLetraPrefijo) +
                                       ", CodOrientacionViaPrincipal = " + Motor.CrearParam(dcUpdate, "CodOrientacionViaPrincipal", oCodOrientacionViaPrincipal) +
                                       ", NumViaSecundaria = " + Motor.CrearParam(dcUpdate, "NumViaSecundaria", oNumViaSecundaria) +
                                       ", CodLetraViaSecundaria = " + Motor.CrearParam(dcUpdate, "CodLetraViaSecundaria", oCodLetraViaSecundaria) +
                                       ", CodSufijo = " + Motor.CrearParam(dcUpdate, "CodSufijo", oCodSufijo) +
                                       ", CodLetraSufijo = " + Motor.CrearParam(dcUpdate, "CodLetraSufijo", oCodLetraSufijo) +
                                       ", NumPlaca = " + Motor.CrearParam(dcUpdate, "NumPlaca", oNumPlaca) +
                                       ", CodOrientacionViaSecundaria = " + Motor.CrearParam(dcUpdate, "CodOrientacionViaSecundaria", oCodOrientacionViaSecundaria) +
                                       ", Complemento = " + Motor.CrearParam(dcUpdate, "Complemento", oComplemento) +
                                       " Where CodDireccion = " + Motor.CrearParam(dcUpdate, "CodDireccion", oCodDireccion);

                // Same execution path as Insertar: the scalar result is read and converted to text
                // only.
                object dato = Motor.LeerEscalar(dcUpdate, "");
                String sTemp = dato.ToString();
            }
        }

        /// <summary>
        /// Deletes the address linked to a third party. The decimal code is turned into text,
        /// TraerCodDireccionPorCodTercero reads the CodDireccion stored on that Terceros_TCL row,
        /// and the prepared dcDel runs only when a code was found. Example: a tercero whose
        /// CodDireccion is 12 removes Direccion_TH row 12, while one with no address yields "I" and
        /// nothing runs. The Terceros_TCL row itself is left untouched.
        /// </summary>
        public void DeleteDireccion(decimal sCodTercero)
        {
            string sCodDireccion = TraerCodDireccionPorCodTercero(sCodTercero.ToString());
            if (sCodDireccion != "I")
            {
                Motor.ValorParam(dcDel, "CODDIRECCION", sCodDireccion);
                Motor.EjecutarNoQuery(dcDel);
            }
        }

        /// <summary>
        /// Derives the next address key as the current maximum CodDireccion plus one, or 0 when the
        /// scalar text is empty, as when the table has no rows. Example: with keys 3, 7 and 41
        /// present the method returns 42. int.Parse requires the maximum to be written as an
        /// integer that fits in an int.
        /// </summary>
        public int CrearCodigoDireccion()
        {
            using (IDbCommand dcCodDireccion = Motor.CrearCommand(cnBD))
            {
                dcCodDireccion.CommandText = " select max(CodDireccion) from direccion_TH";
                string sCodDireccion = Motor.LeerEscalar(dcCodDireccion, "").ToString();

                return string.IsNullOrEmpty(sCodDireccion) ? 0 : int.Parse(sCodDireccion) + 1;
            }
        }

        /// <summary>
        /// Reads the CodDireccion column of the Terceros_TCL row for sCodTercero and returns it as
        /// text. When the result is empty it returns the marker "I", which DeleteDireccion tests
        /// before deleting.
        /// </summary>
        public string TraerCodDireccionPorCodTercero(string sCodTercero)
        {
            using (IDbCommand dcCodDireccion = Motor.CrearCommand(cnBD))
            {
                dcCodDireccion.CommandText = "select CodDireccion from Terceros_TCL  WHERE CodTercero =" + Motor.CrearParam(dcCodDireccion, "CodTercero", sCodTercero);
                string sCodDireccion = Motor.LeerEscalar(dcCodDireccion, "").ToString();
                return string.IsNullOrEmpty(sCodDireccion) ? "I" : sCodDireccion;
            }
        }

        /// <summary>
        /// Returns the same thirteen non-key columns that Insertar and Actualizar write, for one
        /// CodDireccion, as the DataTable that Motor.CargarDatos produces.
        /// </summary>
        public DataTable CargarDatosDireccion(int iCodDireccion)
        {
            DataTable oDtiDatoDireccion = new DataTable();

            using (IDbCommand dcDatosDireccion = Motor.CrearCommand(cnBD))
            {
                dcDatosDireccion.CommandText = "select CODTIPOVIAPRINCIPAL, NUMVIAPRINCIPAL, CODLETRAVIAPRINCIPAL, CODPREFIJO, \r\n" +
                                            "                                            CODLETRAPREFIJO, CODORIENTACIONVIAPRINCIPAL, NUMVIASECUNDARIA, CODLETRAVIASECUNDARIA, \r\n" +
                                            "                                            CODSUFIJO, CODLETRASUFIJO, NUMPLACA, CODORIENTACIONVIASECUNDARIA, COMPLEMENTO \r\n" +
                                           "                                           from Direccion_TH  WHERE CodDireccion =" + Motor.CrearParam(dcDatosDireccion, "CodDireccion", iCodDireccion);
                oDtiDatoDireccion = Motor.CargarDatos(dcDatosDireccion);

                return oDtiDatoDireccion;
            }
        }
    }
}
