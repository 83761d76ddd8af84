/*
 * Reads and writes the CENTROCOSTO_TPP table: insert, update and delete run through three commands
 * prepared once in the constructor on one shared connection, alongside lookups and existence
 * checks against related tables. Every write reloads the affected row into a private audit dataset
 * through the two-argument SeleccionarCentroCosto and passes its JSON to Motor.Auditoria.Pista, so
 * audit snapshots never replace the public DatosCentroCosto table. Updates and deletes take their
 * snapshot before executing, and inserts and updates after, which fixes the order of calls inside
 * each write method. The filter builder returns an unexecuted command, while each Valida method
 * runs a single scalar query.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
namespace EvbeLio.PP.BD
{
    public class CentroCostoBD : BaseBD
    {
        /// <summary>
        /// Write commands built once in the constructor and reused on every call; each call only
        /// replaces parameter values.
        /// </summary>
        IDbCommand dcInsCentroCosto;
        IDbCommand dcUpdCentroCosto;
        IDbCommand dcDelCentroCosto;

        /// <summary>
        /// Single connection shared by the write commands and every query command this class
        /// creates.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Holds rows loaded by the one-argument SeleccionarCentroCosto and exposed through
        /// DatosCentroCosto.
        /// </summary>
        CentroCostoDs dsCentroCosto;
        /// <summary>
        /// Separate dataset for audit snapshots, so loading a before or after image for the trail
        /// does not replace what a caller is reading from DatosCentroCosto.
        /// </summary>
        CentroCostoDs dsCentroCostoAuditoria;
        /// <summary>
        /// CrearParam is called on the same command whose text it builds, and the write methods
        /// later set values under those same names through ValorParam.
        /// </summary>
        public CentroCostoBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = MotorBD.CrearConnection();
            dsCentroCosto = new CentroCostoDs();
            dsCentroCostoAuditoria = new CentroCostoDs();

            // In the update text the WHERE clause uses NombreParam for CODCENTROCOSTO instead of
            // CrearParam, so it names the parameter already added for the SET list; the same value
            // both picks the row and is written to the key column, so an update never changes a
            // centre's code.
            dcInsCentroCosto = Motor.CrearCommand(cnBD);
            dcUpdCentroCosto = Motor.CrearCommand(cnBD);
            dcDelCentroCosto = Motor.CrearCommand(cnBD);


            // Create command for insert procedure
            dcInsCentroCosto.CommandText = "Insert INTO CENTROCOSTO_TPP (CODCENTROCOSTO,CENTROCOSTO,CODCIUDAD,CODSUCURSAL,CODPADRE,ESGRUPO,NIVEL,CODARBOLFORMATO,CODALTERNO,ZONA,CODCENTROCOSTOTIPO,ACTIVO) VALUES (" + Motor.CrearParam(dcInsCentroCosto, "CODCENTROCOSTO") + "," + Motor.CrearParam(dcInsCentroCosto, "CENTROCOSTO") + "," + Motor.CrearParam(dcInsCentroCosto, "CODCIUDAD") + "," + Motor.CrearParam(dcInsCentroCosto, "CODSUCURSAL") + "," + Motor.CrearParam(dcInsCentroCosto, "CODPADRE") + "," + Motor.CrearParam(dcInsCentroCosto, "ESGRUPO") + "," + Motor.CrearParam(dcInsCentroCosto, "NIVEL") + "," + Motor.CrearParam(dcInsCentroCosto, "CODARBOLFORMATO") + "," + Motor.CrearParam(dcInsCentroCosto, "CODALTERNO") + "," + Motor.CrearParam(dcInsCentroCosto, "ZONA") + "," + Motor.CrearParam(dcInsCentroCosto, "CODCENTROCOSTOTIPO") + "," + Motor.CrearParam(dcInsCentroCosto, "ACTIVO") + ")";
            // Create command for update procedure
            dcUpdCentroCosto.CommandText = "Update CENTROCOSTO_TPP set CODCENTROCOSTO= " + Motor.CrearParam(dcUpdCentroCosto, "CODCENTROCOSTO") + ", CENTROCOSTO= " + Motor.CrearParam(dcUpdCentroCosto, "CENTROCOSTO") + ", CODCIUDAD= " + Motor.CrearParam(dcUpdCentroCosto, "CODCIUDAD") + ", CODSUCURSAL= " + Motor.CrearParam(dcUpdCentroCosto, "CODSUCURSAL") + ", CODPADRE = " + Motor.CrearParam(dcUpdCentroCosto, "CODPADRE") + ", ESGRUPO = " + Motor.CrearParam(dcUpdCentroCosto, "ESGRUPO") + ", NIVEL = " + Motor.CrearParam(dcUpdCentroCosto, "NIVEL") + ", CODARBOLFORMATO = " + Motor.CrearParam(dcUpdCentroCosto, "CODARBOLFORMATO") + ", CODALTERNO = " + Motor.CrearParam(dcUpdCentroCosto, "CODALTERNO") + ", ZONA = " + Motor.CrearParam(dcUpdCentroCosto, "ZONA") + ", CODCENTROCOSTOTIPO = " + Motor.CrearParam(dcUpdCentroCosto, "CODCENTROCOSTOTIPO") + ", ACTIVO = " + Motor.CrearParam(dcUpdCentroCosto, "ACTIVO") + " WHERE CODCENTROCOSTO =" + Motor.NombreParam("CODCENTROCOSTO");
            // Create command for delete procedure
            dcDelCentroCosto.CommandText = "Delete from CENTROCOSTO_TPP WHERE CODCENTROCOSTO= " + Motor.CrearParam(dcDelCentroCosto, "CODCENTROCOSTO");
        }

        /// <summary>
        /// The connection and the three commands are disposed only when disposing is true; the
        /// connection reference is cleared in both cases before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
          
                cnBD.Dispose();
                this.dcInsCentroCosto.Dispose();
                this.dcDelCentroCosto.Dispose();
                this.dcUpdCentroCosto.Dispose();
              
            }
            cnBD = null;
            this.dcDelCentroCosto = null;
            this.dcUpdCentroCosto = null;
            base.Dispose(disposing);
        }
        public void InsertarCentroCosto(String CodCentroCosto, String CentroCosto, decimal CodCiudad, decimal CodSucursal, String CodPadre, String EsGrupo, decimal Nivel, decimal CodArbolFormato, String CodAlterno, object Zona, decimal CodCentroCostoTipo, string Activo)
        {
            Motor.ValorParam(dcInsCentroCosto, "CODCENTROCOSTO", CodCentroCosto);
            Motor.ValorParam(dcInsCentroCosto, "CENTROCOSTO", CentroCosto);
            Motor.ValorParam(dcInsCentroCosto, "CODCIUDAD", CodCiudad);
            Motor.ValorParam(dcInsCentroCosto, "CODSUCURSAL", CodSucursal);
            // A null, empty or whitespace parent code is stored as database NULL; for example "  "
            // becomes DBNull.Value, while "01" is stored as given.
            Motor.ValorParam(dcInsCentroCosto, "CODPADRE", string.IsNullOrWhiteSpace(CodPadre) ? (object)DBNull.Value : CodPadre);
            Motor.ValorParam(dcInsCentroCosto, "ESGRUPO", EsGrupo);
            Motor.ValorParam(dcInsCentroCosto, "NIVEL", Nivel);
            Motor.ValorParam(dcInsCentroCosto, "CODARBOLFORMATO", CodArbolFormato);
            Motor.ValorParam(dcInsCentroCosto, "CODALTERNO", CodAlterno);
            Motor.ValorParam(dcInsCentroCosto, "ZONA", Zona);
            Motor.ValorParam(dcInsCentroCosto, "CODCENTROCOSTOTIPO", CodCentroCostoTipo);
            Motor.ValorParam(dcInsCentroCosto, "ACTIVO", Activo);
            Motor.EjecutarNoQuery(dcInsCentroCosto);
            SeleccionarCentroCosto(CodCentroCosto, true);
            var datosActualesSerializados = Motor.Auditoria.SerializarJson(DatosCentroCostoAuditoria);
            Motor.Auditoria.Pista("PP", "CentroCosto", "I", datosActualesSerializados);
        }
        /// <summary>
        /// Takes one snapshot before and one after the update, both through the audit dataset, and
        /// records action U with the new image first and the previous one second. Moving the first
        /// SeleccionarCentroCosto below EjecutarNoQuery would make both images identical.
        /// </summary>
        public void ActualizarCentroCosto(String CodCentroCosto, String CentroCosto, decimal CodCiudad, decimal CodSucursal, String CodPadre, String EsGrupo, decimal Nivel, decimal CodArbolFormato, String CodAlterno, object Zona, decimal CodCentroCostoTipo, string Activo)
        {
            Motor.ValorParam(dcUpdCentroCosto, "CODCENTROCOSTO", CodCentroCosto);
            Motor.ValorParam(dcUpdCentroCosto, "CENTROCOSTO", CentroCosto);
            Motor.ValorParam(dcUpdCentroCosto, "CODCIUDAD", CodCiudad);
            Motor.ValorParam(dcUpdCentroCosto, "CODSUCURSAL", CodSucursal);
            Motor.ValorParam(dcUpdCentroCosto, "CODPADRE", string.IsNullOrWhiteSpace(CodPadre) ? (object)DBNull.Value : CodPadre);
            Motor.ValorParam(dcUpdCentroCosto, "ESGRUPO", EsGrupo);
            Motor.ValorParam(dcUpdCentroCosto, "NIVEL", Nivel);
            Motor.ValorParam(dcUpdCentroCosto, "CODARBOLFORMATO", CodArbolFormato);
            Motor.ValorParam(dcUpdCentroCosto, "CODALTERNO", CodAlterno);
            Motor.ValorParam(dcUpdCentroCosto, "ZONA", Zona);
            Motor.ValorParam(dcUpdCentroCosto, "CODCENTROCOSTOTIPO", CodCentroCostoTipo);
            Motor.ValorParam(dcUpdCentroCosto, "ACTIVO", Activo);
            SeleccionarCentroCosto(CodCentroCosto, true);
            var datosAnteriores = Motor.Auditoria.SerializarJson(DatosCentroCostoAuditoria);
            Motor.EjecutarNoQuery(dcUpdCentroCosto);
            SeleccionarCentroCosto(CodCentroCosto, true);
            var datosActualesSerializados = Motor.Auditoria.SerializarJson(DatosCentroCostoAuditoria);
            Motor.Auditoria.Pista("PP", "CentroCosto", "U", datosActualesSerializados, datosAnteriores);
        }
        /// <summary>
        /// Calls Motor.Seguridad.Permiso before binding or reading anything. The row is serialized
        /// before the delete because afterwards the select would return nothing; the trail records
        /// action D with an empty current image and the deleted row as the previous one.
        /// </summary>
        public void BorrarCentroCosto(String CodDentroCosto)
        {
            Motor.Seguridad.Permiso("CODCENTROCOSTO", "D");
            Motor.ValorParam(dcDelCentroCosto, "CODCENTROCOSTO", CodDentroCosto);
            SeleccionarCentroCosto(CodDentroCosto, true);
            var datosActualesSerializados = Motor.Auditoria.SerializarJson(DatosCentroCostoAuditoria);
            Motor.EjecutarNoQuery(dcDelCentroCosto);
            Motor.Auditoria.Pista("PP", "CentroCosto", "D", string.Empty, datosActualesSerializados);
        }
        /// <summary>
        /// Builds and returns a new, unexecuted command on cnBD whose text starts empty, so it ends
        /// up holding only AND conditions with their parameters; for CodCentroCosto "A1", Estado ""
        /// and Zona 3 the text is " AND CODCENTROCOSTO = &lt;p&gt; AND ZONA = &lt;p&gt;". The
        /// returned command is not disposed here.
        /// </summary>
        public IDbCommand CargarFiltroCentroCosto(string CodCentroCosto, string Estado, decimal Zona)
        {
            IDbCommand cmdConsulta;
            cmdConsulta = Motor.CrearCommand(cnBD);
            {
                // Only an exact empty string skips a condition; null is not equal to "", so a null
                // code still adds the CODCENTROCOSTO condition.
                if (CodCentroCosto != "")
                    cmdConsulta.CommandText = (cmdConsulta.CommandText + (" AND CODCENTROCOSTO = " + Motor.CrearParam(cmdConsulta, "CODCENTROCOSTO", CodCentroCosto)));
                if (Estado != "")
                    cmdConsulta.CommandText = (cmdConsulta.CommandText + (" AND ACTIVO = " + Motor.CrearParam(cmdConsulta, "ACTIVO", Estado)));
                // Zone 0 adds no zone condition; any other value is passed in its string form,
                // e.g. 3 becomes "3".
                if (Zona != 0)
                    cmdConsulta.CommandText = (cmdConsulta.CommandText + (" AND ZONA = " + Motor.CrearParam(cmdConsulta, "ZONA", Zona.ToString())));
            }
            return cmdConsulta;
        }
        /// <summary>
        /// Returns the CENTROCOSTO column of the matching row as text; LeerEscalar receives "" as
        /// its second argument and its result is converted with ToString.
        /// </summary>
        public string ValidaCentroCosto(String CodCentroCosto)
        {
            IDbCommand cmdBuscar;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "select CENTROCOSTO from CENTROCOSTO_TPP where CODCENTROCOSTO = " + Motor.CrearParam(cmdBuscar, "CODCENTROCOSTO", CodCentroCosto);
                return Motor.LeerEscalar(cmdBuscar, "").ToString();
            }
        }

        /// <summary>
        /// Loads the matching row into the public DatosCentroCosto table and records an S trail
        /// entry with its JSON, so every call through this overload is audited as a read.
        /// </summary>
        public void SeleccionarCentroCosto(String CodCentroCosto)
        {
            IDbCommand dc;
            using (dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "select * from CENTROCOSTO_TPP  where CODCENTROCOSTO = " +
                                                            Motor.CrearParam(dc, "CODCENTROCOSTO", CodCentroCosto);
                Motor.CargarDatos(DatosCentroCosto, dc);
                var datosActualesSerializados = Motor.Auditoria.SerializarJson(DatosCentroCosto);
                Motor.Auditoria.Pista("PP", "CentroCosto", "S", datosActualesSerializados);
            }
        }
        /// <summary>
        /// Loads the matching row into the private audit dataset without writing a trail entry; the
        /// write methods use it for their snapshots. The bool is never read, so true and false
        /// behave the same.
        /// </summary>
        public void SeleccionarCentroCosto(String CodCentroCosto, bool esAuditoriaConsulta)
        {
            IDbCommand dc;
            using (dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "select * from CENTROCOSTO_TPP  where CODCENTROCOSTO = " +
                                                            Motor.CrearParam(dc, "CODCENTROCOSTO", CodCentroCosto);
                Motor.CargarDatos(DatosCentroCostoAuditoria, dc);
            }
        }
        /// <summary>
        /// Reads the CIUDAD column of CIUDAD_TH for the code and returns it through ToString, with
        /// "" passed to LeerEscalar as in ValidaCentroCosto.
        /// </summary>
        public string ValidaCiudad(Decimal CodCiudad)
        {
            IDbCommand cmdBuscar;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "select CIUDAD from CIUDAD_TH where CODCIUDAD = " + Motor.CrearParam(cmdBuscar, "CODCIUDAD", CodCiudad);
                return Motor.LeerEscalar(cmdBuscar, "").ToString();
            }
        }


        /// <summary>
        /// Table named CENTROCOSTO_TPP inside dsCentroCosto, filled by the one-argument
        /// SeleccionarCentroCosto.
        /// </summary>
        public DataTable DatosCentroCosto => dsCentroCosto.Tables["CENTROCOSTO_TPP"];


        /// <summary>
        /// Same table name in the audit dataset; private, and read only to serialize snapshots.
        /// </summary>
        DataTable DatosCentroCostoAuditoria => dsCentroCostoAuditoria.Tables["CENTROCOSTO_TPP"];

        /// <summary>
        /// Returns the city code read back from CIUDAD_TH; the scalar goes through ToString and
        /// Convert.ToDecimal, so for an existing city 5 the result is 5. LeerEscalar gets 0 as its
        /// second argument.
        /// </summary>
        public Decimal ValidaCodCiudad(Decimal CodCiudad)
        {
            IDbCommand cmdBuscar;
            Decimal Ciudad = 0;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "SELECT CIU.CODCIUDAD FROM CIUDAD_TH CIU WHERE  CIU.CODCIUDAD = " + Motor.CrearParam(cmdBuscar, "CODCIUDAD", CodCiudad);
                Ciudad = Convert.ToDecimal(Motor.LeerEscalar(cmdBuscar, 0).ToString());
            }
            return Ciudad;
        }


        /// <summary>
        /// Same pattern against SUCURSAL_TPP: returns the branch code as read back and converted to
        /// decimal.
        /// </summary>
        public Decimal ValidaCodSucursal(Decimal CodSucursal)
        {
            IDbCommand cmdBuscar;
            Decimal Sucursal = 0;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "SELECT SCS.CODSUCURSAL FROM SUCURSAL_TPP SCS  WHERE  SCS.CODSUCURSAL = " + Motor.CrearParam(cmdBuscar, "CODSUCURSAL", CodSucursal);
                Sucursal = Convert.ToDecimal(Motor.LeerEscalar(cmdBuscar, 0).ToString());
            }
            return Sucursal;
        }
        /// <summary>
        /// Checks ARBOLFORMATODET_TH; true only when the code read back is greater than zero, so a
        /// found code of 0 or below also yields false.
        /// </summary>
        public Boolean ValidaCodArbolFormato(Decimal CodArbolFormato)
        {
            IDbCommand cmdBuscar;
            Decimal ArbolFormato = 0;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "SELECT CAF.CODARBOLFORMATO FROM ARBOLFORMATODET_TH CAF  WHERE  CAF.CODARBOLFORMATO = " + Motor.CrearParam(cmdBuscar, "CODARBOLFORMATO", CodArbolFormato);
                ArbolFormato = Convert.ToDecimal(Motor.LeerEscalar(cmdBuscar, 0).ToString());
            }
            if (ArbolFormato > 0)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// SELECT 1 yields 1 when the type exists in CENTROCOSTOTIPO_TPP; only a result equal to 1
        /// gives true.
        /// </summary>
        public Boolean ValidaCodCentroCostoTipo(Decimal CodCentroCostoTipo)
        {
            IDbCommand cmdBuscar;
            Decimal CentroTipo = 0;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "SELECT 1 FROM CENTROCOSTOTIPO_TPP CCT  WHERE  CCT.CODCENTROCOSTOTIPO = " + Motor.CrearParam(cmdBuscar, "CODCENTROCOSTOTIPO", CodCentroCostoTipo);
                CentroTipo = Convert.ToDecimal(Motor.LeerEscalar(cmdBuscar, 0).ToString());
            }
            if (CentroTipo == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks the parent code up as a CODCENTROCOSTO in CENTROCOSTO_TPP itself, so a parent must
        /// already exist as a cost centre; true when the query yields 1.
        /// </summary>
        public Boolean ValidaCodpadreEnCodCentroCosto(String CodPadre)
        {
            IDbCommand cmdBuscar;
            Decimal CentroPadre = 0;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "SELECT 1 FROM CENTROCOSTO_TPP CCT  WHERE  CCT.CODCENTROCOSTO = " + Motor.CrearParam(cmdBuscar, "CODPADRE", CodPadre);
                CentroPadre = Convert.ToDecimal(Motor.LeerEscalar(cmdBuscar, 0).ToString());
            }
            if (CentroPadre == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True means the code already exists, so inserting it would duplicate a row; false means
        /// the SELECT 1 gave anything other than 1.
        /// </summary>
        public Boolean ValidarDuplicidadCodCentroCosto(String CodCentroCosto)
        {
            IDbCommand cmdBuscar;
            Decimal CentroCosto = 0;
            using (cmdBuscar = Motor.CrearCommand(cnBD))
            {
                cmdBuscar.CommandText = "SELECT 1 FROM CENTROCOSTO_TPP CCT  WHERE  CCT.CODCENTROCOSTO = " + Motor.CrearParam(cmdBuscar, "CODCENTROCOSTO", CodCentroCosto);
                CentroCosto = Convert.ToDecimal(Motor.LeerEscalar(cmdBuscar, 0).ToString());
            }
            if (CentroCosto == 1)
                return true;
            else
                return false;
        }
    }
}
