/*
 * Stores and reads address records in Direccion_TH and writes an audit trail for each write and
 * for one kind of read. Insert, update and delete go through Seleccionar to capture the row as
 * JSON, which is sent to the audit log with an operation letter (I, U, D or S); updates log both
 * the before and after images. Most methods build a fresh parameterized command on the connection
 * created in the constructor, while deletion reuses the prebuilt field command. Deletion starts
 * from a third-party code, which is mapped to its address code through Terceros_TCL, and a lazily
 * built context serves typed single-record lookups.
 */
using Direccion_MTH = EvbeLio.FM.Modelo.Direccion_MTH;
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD.Contexto;

namespace EVROLIN.HG.BD
{
	public class DireccionBD : BaseBD
	{
        private DireccionDs dsDireccion;
        /// <summary>
        /// The connection and commands are created once per instance in the constructor and
        /// released in Dispose. The per-call methods create their own commands on this same
        /// connection.
        /// </summary>
        IDbCommand dcSel;
        IDbCommand dcInsert;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbConnection cnBD;

        private HGContexto _BDContexto { get; set; }
        /// <summary>
        /// Builds the context on first access with this instance's Motor and reuses it afterwards,
        /// so an instance that only uses the SQL methods never creates one.
        /// </summary>
        private HGContexto BDContexto
        {
            get
            {
                if (_BDContexto == null)
                    _BDContexto = new HGContexto(Motor);
                return _BDContexto;
            }
        }


        /// <summary>
        /// Prepares the connection and four commands with parameter placeholders but no values.
        /// DeleteDireccion later sets the CODDIRECCION value on dcDel before running it.
        /// </summary>
        public DireccionBD(Motor MotorBD) : base(MotorBD)
		{

			cnBD = Motor.CrearConnection();
			dcSel = Motor.CrearCommand(cnBD);
			dcInsert = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);

			dcInsert.CommandText = "INSERT INTO Direccion_TH " +
                                    " (CODDIRECCION, CODTIPOVIAPRINCIPAL, NUMVIAPRINCIPAL, CODLETRAVIAPRINCIPAL,"+
                                    "\r\n                                                             CODPREFIJO, CODLETRAPREFIJO, CODORIENTACIONVIAPRINCIPAL, NUMVIASECUNDARIA,"+
                                    "\r\n                                                             CODLETRAVIASECUNDARIA, CODSUFIJO, CODLETRASUFIJO, NUMPLACA, CODORIENTACIONVIASECUNDARIA,"+
                                     "\r\n                                                             COMPLEMENTO) VALUES (" +
                                        Motor.CrearParam(dcInsert, "CODDIRECCION") + "," +
                                        Motor.CrearParam(dcInsert, "CODTIPOVIAPRINCIPAL") + "," +
                                        Motor.CrearParam(dcInsert,"NUMVIAPRINCIPAL") +"," +
                                        Motor.CrearParam(dcInsert, "CODLETRAVIAPRINCIPAL") +"," +
                                        Motor.CrearParam(dcInsert, "CODPREFIJO") +"," +
                                        Motor.CrearParam(dcInsert, "CODLETRAPREFIJO") +"," +
                                        Motor.CrearParam(dcInsert, "CODORIENTACIONVIAPRINCIPAL") +"," +
                                        Motor.CrearParam(dcInsert, "NUMVIASECUNDARIA") +"," +
                                        Motor.CrearParam(dcInsert, "CODLETRAVIASECUNDARIA") +"," +
                                        Motor.CrearParam(dcInsert,"CODSUFIJO") +"," +
                                        Motor.CrearParam(dcInsert, "CODLETRASUFIJO") +"," +
                                        Motor.CrearParam(dcInsert, "NUMPLACA") +"," +
                                        Motor.CrearParam(dcInsert, "CODORIENTACIONVIASECUNDARIA") +"," +
                                        Motor.CrearParam(dcInsert,"COMPLEMENTO") +")";

            dcUpd.CommandText = "UPDATE Direccion_TH SET CODTIPOVIAPRINCIPAL=" + 
                                        Motor.CrearParam(dcInsert,"CODTIPOVIAPRINCIPAL") +", NUMVIAPRINCIPAL=" +
                                        Motor.CrearParam(dcInsert,"NUMVIAPRINCIPAL") +", CODLETRAVIAPRINCIPAL=" +
                                        Motor.CrearParam(dcInsert,"CODLETRAVIAPRINCIPAL") +", CODPREFIJO=" +
                                        Motor.CrearParam(dcInsert,"CODPREFIJO") +", CODLETRAPREFIJO=" +
                                        Motor.CrearParam(dcInsert,"CODLETRAPREFIJO") +", CODORIENTACIONVIAPRINCIPAL=" +
                                        Motor.CrearParam(dcInsert,"CODORIENTACIONVIAPRINCIPAL") +", NUMVIASECUNDARIA=" +
                                        Motor.CrearParam(dcInsert,"NUMVIASECUNDARIA") +", CODLETRAVIASECUNDARIA=" +
                                        Motor.CrearParam(dcInsert,"CODLETRAVIASECUNDARIA") +", CODSUFIJO=" +
                                        Motor.CrearParam(dcInsert,"CODSUFIJO") +", CODLETRASUFIJO=" +
                                        Motor.CrearParam(dcInsert,"CODLETRASUFIJO") +", NUMPLACA=" +
                                        Motor.CrearParam(dcInsert,"NUMPLACA") +", CODORIENTACIONVIASECUNDARIA=" +
                                        Motor.CrearParam(dcInsert,"CODORIENTACIONVIASECUNDARIA") +", COMPLEMENTO=" +
                                         Motor.CrearParam(dcInsert, "COMPLEMENTO") + " where CODDIRECCION=" + 
                                        Motor.CrearParam(dcUpd, "CODDIRECCION");
			// DeleteDireccion fills the CODDIRECCION parameter created here, so this name must
			// stay in step with its ValorParam call.
			dcDel.CommandText = "Delete from Direccion_TH WHERE CODDIRECCION=" + 
                                            Motor.CrearParam(dcDel, "CODDIRECCION");
			
			dcSel.CommandText = "";
			
		}

		/// <summary>
		/// When disposing, releases the connection before the commands bound to it. The fields are
		/// cleared on either path before the base class finishes disposal.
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
        /// Inserts one address using a local command that shadows the dcInsert field, so the
        /// prebuilt field command is left unchanged; the caller supplies the key, for example from
        /// CrearCodigoDireccion. After the insert, the new row is read back and its JSON is logged
        /// with operation I. Because Convert.ToDecimal is applied to oCodDireccion, a null key
        /// reads back code 0 and a non-numeric key throws after the row has already been inserted.
        /// </summary>
        public void Insertar(object oCodDireccion, object oCodTipoViaprincipal, object oNumviaprincipal,
                             object oCodLetraViaPrincipal, object oCodPrefijo, object oCodLetraPrefijo,
                             object oCodOrientacionViaPrincipal, object oNumViaSecundaria, object oCodLetraViaSecundaria,
                             object oCodSufijo, object oCodLetraSufijo, object oNumPlaca, object oCodOrientacionViaSecundaria,
                             object oComplemento)
        {
            using (IDbCommand dcInsert = Motor.CrearCommand(cnBD))
            {
                dcInsert.CommandText = "INSERT INTO Direccion_TH\r\n" +
                                            "                                            (CodDireccion, CodTipoViaPrincipal, NumViaPrincipal,"+
                                            "CodLetraViaPrincipal, CodPrefijo, CodLetraPrefijo, CodOrientacionViaPrincipal, NumViaSecundaria, "+
                                            "CodLetraViaSecundaria, CodSufijo, CodLetraSufijo, NumPlaca, CodOrientacionViaSecundaria, Complemento)\r\n" +
                                            "                                            VALUES(" +
                                            Motor.CrearParam(dcInsert, "CodDireccion", oCodDireccion) + "," +
                                            Motor.CrearParam(dcInsert, "CodTipoViaPrincipal", oCodTipoViaprincipal) + "," +
                                            Motor.CrearParam(dcInsert, "NumViaPrincipal", oNumviaprincipal) + "," + 
                                            Motor.CrearParam(dcInsert, "CodLetraViaPrincipal", oCodLetraViaPrincipal) + "," +
                                            Motor.CrearParam(dcInsert, "CodPrefijo", oCodPrefijo) + "," +
                                            Motor.CrearParam(dcInsert, "CodLetraPrefijo", oCodLetraPrefijo) + "," +
                                            Motor.CrearParam(dcInsert, "CodOrientacionViaPrincipal", oCodOrientacionViaPrincipal) + "," +
                                            Motor.CrearParam(dcInsert, "NumViaSecundaria", oNumViaSecundaria) + "," +
                                            Motor.CrearParam(dcInsert, "CodLetraViaSecundaria", oCodLetraViaSecundaria) + "," +
                                            Motor.CrearParam(dcInsert, "CodSufijo", oCodSufijo) + "," +
                                            Motor.CrearParam(dcInsert, "CodLetraSufijo", oCodLetraSufijo) + "," +
                                            Motor.CrearParam(dcInsert, "NumPlaca", oNumPlaca) + "," +
                                            Motor.CrearParam(dcInsert, "CodOrientacionViaSecundaria", oCodOrientacionViaSecundaria) + "," +
                                            Motor.CrearParam(dcInsert, "Complemento", oComplemento) + ")";
                //Ejecutar
                Motor.LeerEscalar(dcInsert, "").ToString();

                //Auditoria
                DataTable dtDatos = this.Seleccionar(System.Convert.ToDecimal(oCodDireccion),true);
                // Serializes whatever the read-back returned, which is null under SqlClient while
                // a transaction is active.
                string Registro = Motor.Auditoria.SerializarJson(dtDatos);
                Motor.Auditoria.Pista("HG", "Direccion", "I", Registro);
            }
        }

        /// <summary>
        /// Takes parameters in the same order as Insertar. Every column is overwritten, so callers
        /// must pass the current values for any fields they do not mean to change.
        /// </summary>
        public void Actualizar(object oCodDireccion, object oCodTipoViaprincipal, object oNumviaprincipal,
                               object oCodLetraViaPrincipal, object oCodPrefijo, object oCodLetraPrefijo,
                               object oCodOrientacionViaPrincipal, object oNumViaSecundaria, object oCodLetraViaSecundaria,
                               object oCodSufijo, object oCodLetraSufijo, object oNumPlaca, object oCodOrientacionViaSecundaria,
                               object oComplemento)
        {
            using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
            {
                dcUpd.CommandText = "Update Direccion_TH SET " +
                                    " CodTipoViaprincipal = " + Motor.CrearParam(dcUpd, "CodTipoViaprincipal", oCodTipoViaprincipal) +
                                    ", Numviaprincipal = " + Motor.CrearParam(dcUpd, "Numviaprincipal", oNumviaprincipal) +
                                    ", CodLetraViaPrincipal = " + Motor.CrearParam(dcUpd, "CodLetraViaPrincipal", oCodLetraViaPrincipal) +
                                    ", CodPrefijo = " + Motor.CrearParam(dcUpd, "CodPrefijo", oCodPrefijo) +
                                    ", CodLetraPrefijo = " + Motor.CrearParam(dcUpd, "CodLetraPrefijo", oCodLetraPrefijo) +
                                    ", CodOrientacionViaPrincipal = " + Motor.CrearParam(dcUpd, "CodOrientacionViaPrincipal", oCodOrientacionViaPrincipal) +
                                    ", NumViaSecundaria = " + Motor.CrearParam(dcUpd, "NumViaSecundaria", oNumViaSecundaria) +
                                    ", CodLetraViaSecundaria = " + Motor.CrearParam(dcUpd, "CodLetraViaSecundaria", oCodLetraViaSecundaria) +
                                    ", CodSufijo = " + Motor.CrearParam(dcUpd, "CodSufijo", oCodSufijo) +
                                    ", CodLetraSufijo = " + Motor.CrearParam(dcUpd, "CodLetraSufijo", oCodLetraSufijo) +
                                    ", NumPlaca = " + Motor.CrearParam(dcUpd, "NumPlaca", oNumPlaca) +
                                    ", CodOrientacionViaSecundaria = " + Motor.CrearParam(dcUpd, "CodOrientacionViaSecundaria", oCodOrientacionViaSecundaria) +
                                    ", Complemento = " + Motor.CrearParam(dcUpd, "Complemento", oComplemento) +
                                    " Where CodDireccion = " + Motor.CrearParam(dcUpd, "CodDireccion", oCodDireccion);

                // The before image must be read before the update runs; reading it after the
                // execute would log the new values twice.
                DataTable dtDatos = this.Seleccionar(System.Convert.ToDecimal(oCodDireccion), true);
                string Registro_Ant = Motor.Auditoria.SerializarJson(dtDatos);

                string iRegistrosAfectados = Motor.LeerEscalar(dcUpd, "").ToString();

                dtDatos = this.Seleccionar(System.Convert.ToDecimal(oCodDireccion), true);
                string Registro = Motor.Auditoria.SerializarJson(dtDatos);

                // Logs the after image first and the before image second, with operation U.
                Motor.Auditoria.Pista("HG", "Direccion", "U", Registro, Registro_Ant);
            }
        }

        public void DeleteDireccion(decimal sCodTercero)
        {
            //Pasar C.C. a código de dirección
            string sCodDir = TraerCodDireccionPorCodTercero(sCodTercero.ToString());

            // Any value other than the sentinel is converted to decimal below, so a non-numeric
            // address code would throw at that point.
            if (sCodDir!= "I")
            {
                Motor.ValorParam(dcDel, "CODDIRECCION", sCodDir);

                // The row is captured before the delete runs, because afterwards there is nothing
                // left to serialize.
                DataTable dtDatos = this.Seleccionar(System.Convert.ToDecimal(sCodDir), true);
                string Registro = Motor.Auditoria.SerializarJson(dtDatos);
                Motor.EjecutarNoQuery(dcDel);

                //Auditoria
                Motor.Auditoria.Pista("HG", "Direccion", "D", Registro);
            }
        }

        /// <summary>
        /// Proposes the next key as the highest existing CodDireccion plus one; for example, a
        /// maximum of 41 gives 42. When the max comes back as empty text, such as on an empty
        /// table, it returns 0 rather than 1. No key is written or reserved here.
        /// </summary>
        public int CrearCodigoDireccion()
        {
            using (IDbCommand dcInsert = Motor.CrearCommand(cnBD))
            {

                dcInsert.CommandText = " select max(CodDireccion) from direccion_TH";

                string iRegistrosAfectados = Motor.LeerEscalar(dcInsert, "").ToString();

                return (string.IsNullOrEmpty(iRegistrosAfectados)) ? 0 : int.Parse(iRegistrosAfectados) + 1;
            }
        }

        public string TraerCodDireccionPorCodTercero(string sCodTercero)
        {
            using (IDbCommand dcInsert = Motor.CrearCommand(cnBD))
            {
                dcInsert.CommandText = "select CodDireccion from Terceros_TCL " +
                                    " WHERE CodTercero =" + Motor.CrearParam(dcInsert, "CodTercero", sCodTercero);

                string iRegistrosAfectados = Motor.LeerEscalar(dcInsert, "").ToString();

                return (string.IsNullOrEmpty(iRegistrosAfectados)) ? "I" : iRegistrosAfectados;
            }
        }

        /// <summary>
        /// Reads the same columns as Seleccionar but skips the provider and transaction check, and
        /// logs the result with operation S on every call. The key column is not in the select
        /// list, so callers must keep track of it themselves.
        /// </summary>
        public DataTable CargarDatosDireccion(int iCodDireccion)
        {
            DataTable dtDatos = new DataTable();
            using (IDbCommand dcSelect = Motor.CrearCommand(cnBD))
            {
                dcSelect.CommandText = "select CODTIPOVIAPRINCIPAL, NUMVIAPRINCIPAL, CODLETRAVIAPRINCIPAL, CODPREFIJO, " +
                                            "CODLETRAPREFIJO, CODORIENTACIONVIAPRINCIPAL, NUMVIASECUNDARIA, CODLETRAVIASECUNDARIA, " +
                                            "CODSUFIJO, CODLETRASUFIJO, NUMPLACA, CODORIENTACIONVIASECUNDARIA, COMPLEMENTO " +
                                           "from Direccion_TH " +
                                           " WHERE CodDireccion =" + Motor.CrearParam(dcSelect, "CodDireccion", iCodDireccion);

                // CargarDatos supplies the table that is returned, replacing the empty one created
                // above.
                dtDatos = Motor.CargarDatos(dcSelect); 

                string Registro = Motor.Auditoria.SerializarJson(dtDatos);
                Motor.Auditoria.Pista("HG", "Direccion", "S", Registro);

                return dtDatos;
            }
        }

        /// <summary>
        /// Returns the address columns without the key, or null when the provider is SqlClient and
        /// a transaction is active; any other provider runs the query regardless of transactions.
        /// </summary>
        public DataTable Seleccionar(Decimal codDireccion, Boolean auditoriaConsulta)
        {
            // With SqlClient and no transaction the second clause is true and the query runs; with
            // SqlClient inside a transaction both clauses are false and the method returns null.
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {

                DataTable dtDatos = new DataTable();
                using (IDbCommand dcSelect = Motor.CrearCommand(cnBD))
                {
                    dcSelect.CommandText = "select CODTIPOVIAPRINCIPAL, NUMVIAPRINCIPAL, CODLETRAVIAPRINCIPAL, CODPREFIJO, " +
                                                 "CODLETRAPREFIJO, CODORIENTACIONVIAPRINCIPAL, NUMVIASECUNDARIA, CODLETRAVIASECUNDARIA, " +
                                                 "CODSUFIJO, CODLETRASUFIJO, NUMPLACA, CODORIENTACIONVIASECUNDARIA, COMPLEMENTO " +
                                                "from Direccion_TH " +
                                                " WHERE CodDireccion =" + Motor.CrearParam(dcSelect, "CodDireccion", codDireccion);
                    dtDatos = Motor.CargarDatos(dcSelect);

                    return dtDatos;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Exposes the Direccion_TH table from the dsDireccion dataset field.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsDireccion.Tables["Direccion_TH"]; }
        }

        /// <summary>
        /// Typed lookup through the lazily created context. FirstOrDefault gives the type's
        /// default, null for a reference type, when no record has that code.
        /// </summary>
        public Direccion_MTH Seleccionar(decimal CodDirecccion)
        {
            return  BDContexto.Direccion_MTH.FirstOrDefault(x => x.CODDIRECCION == CodDirecccion);
        }
    }
}
