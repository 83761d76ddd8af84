/*
 * Reads and writes participant rows of ParticipanteProgramaSalud_TSS through the Motor engine,
 * with a permission check before and an audit entry after each operation. The constructor opens
 * one connection and prepares four parameterized commands on it. Insertar, Actualizar and Borrar
 * bind values and execute. Seleccionar fills a dataset held for the object's lifetime and exposed
 * through DataSource. CargarFiltro builds a join with Empleado_VIPP into a fresh dataset exposed
 * through DataSourceFiltro. Two lookups read a single column from Empleado_VIPP by employee code.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EvbeLio.SS.BD
{
    public class ParticipanteProgramaSaludBD:  EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Created once in the constructor and refilled by each Seleccionar call, so DataSource
        /// reflects the most recent selection.
        /// </summary>
        private ParticipanteProgramaSaludDs dsParticipanteProgramaSalud;
        
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Assigned only inside CargarFiltro, so DataSourceFiltro throws a NullReferenceException
        /// if CargarFiltro has not run yet.
        /// </summary>
        private ParticipanteProgramaSaludFltDs dsFiltro;
        /// <summary>
        /// All commands share cnBD, and daDatos wraps dcSel, so Seleccionar only has to set
        /// parameter values before loading. Each CrearParam call splices its returned text into the
        /// SQL as a placeholder. ValorParam later fills that placeholder by name.
        /// </summary>
        public ParticipanteProgramaSaludBD( Motor MotorBD) : base(MotorBD)
        {
            dsParticipanteProgramaSalud = new ParticipanteProgramaSaludDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos= Motor.CrearDataAdapter( dcSel);
            dcIns.CommandText = "Insert into ParticipanteProgramaSalud_TSS(CodEjecucionProgramaSalud,CodProgramaSalud,NumDocParticipante,CodTipoDocumento,CodEmpleado,Relacion,Asiste,Nombre) values("+Motor.CrearParam(dcIns, "CodEjecucionProgramaSalud")+","+Motor.CrearParam(dcIns, "CodProgramaSalud")+","+Motor.CrearParam(dcIns, "NumDocParticipante")+","+Motor.CrearParam(dcIns, "CodTipoDocumento")+","+Motor.CrearParam(dcIns, "CodEmpleado")+","+Motor.CrearParam(dcIns, "Relacion")+","+Motor.CrearParam(dcIns, "Asiste")+","+Motor.CrearParam(dcIns, "Nombre")+")";
            // Rows are matched by execution, program and CodEmpleadoFiltro. NumDocParticipante is
            // in the SET list, so an update can change the participant document but not which
            // employee row is targeted.
            dcUpd.CommandText = "Update ParticipanteProgramaSalud_TSS set CodTipoDocumento="+Motor.CrearParam(dcUpd, "CodTipoDocumento")+",CodEmpleado="+Motor.CrearParam(dcUpd, "CodEmpleado")+",Relacion="+Motor.CrearParam(dcUpd, "Relacion")+",Asiste="+Motor.CrearParam(dcUpd, "Asiste")+",Nombre="+Motor.CrearParam(dcUpd, "Nombre")+",NumDocParticipante="+Motor.CrearParam(dcUpd, "NumDocParticipante")+" where  CodEjecucionProgramaSalud="+Motor.CrearParam(dcUpd, "CodEjecucionProgramaSalud")+" And CodProgramaSalud="+Motor.CrearParam(dcUpd, "CodProgramaSalud")+" And CodEmpleado="+Motor.CrearParam(dcUpd, "CodEmpleadoFiltro");
            // Delete and select use the key (execution, program, NumDocParticipante), unlike the
            // update, which keys on the employee.
            dcDel.CommandText = "Delete from ParticipanteProgramaSalud_TSS  where CodEjecucionProgramaSalud="+Motor.CrearParam(dcDel, "CodEjecucionProgramaSalud")+" And CodProgramaSalud="+Motor.CrearParam(dcDel, "CodProgramaSalud")+" And NumDocParticipante="+Motor.CrearParam(dcDel, "NumDocParticipante");
            dcSel.CommandText = "Select CodEjecucionProgramaSalud,CodProgramaSalud,NumDocParticipante,CodTipoDocumento,CodEmpleado,Relacion,Asiste,Nombre from ParticipanteProgramaSalud_TSS  where CodEjecucionProgramaSalud="+Motor.CrearParam(dcSel, "CodEjecucionProgramaSalud")+" And CodProgramaSalud="+Motor.CrearParam(dcSel, "CodProgramaSalud")+" And NumDocParticipante="+Motor.CrearParam(dcSel, "NumDocParticipante");
            
        }
        /// <summary>
        /// Only a true disposing argument releases the connection, dataset and four commands. The
        /// fields are set to null in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsParticipanteProgramaSalud.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsParticipanteProgramaSalud = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            
            base.Dispose(disposing);
        }
        

        public void Insertar(decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud, string NumDocParticipante, decimal CodTipoDocumento, decimal CodEmpleado, string Relacion, string Asiste, string Nombre)
        {
            // The audit text is built before the permission check. A null string argument
            // therefore throws a NullReferenceException here, before anything is executed.
            String AuditarConsulta = " CodEjecucionProgramaSalud=" + CodEjecucionProgramaSalud.ToString()+ " CodProgramaSalud=" + CodProgramaSalud.ToString()+ " NumDocParticipante=" + NumDocParticipante.ToString()+ " CodTipoDocumento=" + CodTipoDocumento.ToString()+ " CodEmpleado=" + CodEmpleado.ToString()+ " Relacion=" + Relacion.ToString()+ " Asiste=" + Asiste.ToString()+ " Nombre=" + Nombre.ToString(); 
            Motor.Seguridad.Permiso("ParticipanteProgramaSalud", "I");
            Motor.ValorParam(dcIns, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
            Motor.ValorParam(dcIns, "CodProgramaSalud", CodProgramaSalud);
            Motor.ValorParam(dcIns, "NumDocParticipante", NumDocParticipante);
            Motor.ValorParam(dcIns, "CodTipoDocumento", CodTipoDocumento);
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "Relacion", Relacion);
            Motor.ValorParam(dcIns, "Asiste", Asiste);
            Motor.ValorParam(dcIns, "Nombre", Nombre);
            Motor.EjecutarNoQuery(dcIns);
            // The audit entry is recorded only if EjecutarNoQuery returns, so a failed insert
            // leaves no trail.
            Motor.Auditoria.Pista("SS", "ParticipanteProgramaSalud", "I", AuditarConsulta);
        }

        public void Actualizar( decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud, string NumDocParticipante, decimal CodTipoDocumento, decimal CodEmpleado, string Relacion, string Asiste, string Nombre)
        {
            String AuditarConsulta = " CodEjecucionProgramaSalud="+CodEjecucionProgramaSalud.ToString()+ " CodProgramaSalud="+CodProgramaSalud.ToString()+ " NumDocParticipante="+NumDocParticipante.ToString()+ " CodTipoDocumento=" + CodTipoDocumento.ToString()+ " CodEmpleado=" + CodEmpleado.ToString()+ " Relacion=" + Relacion.ToString()+ " Asiste=" + Asiste.ToString()+ " Nombre=" + Nombre.ToString(); 
            Motor.Seguridad.Permiso("ParticipanteProgramaSalud", "U");
            Motor.ValorParam(dcUpd, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
            Motor.ValorParam(dcUpd, "CodProgramaSalud", CodProgramaSalud);
            Motor.ValorParam(dcUpd, "NumDocParticipante", NumDocParticipante);
            Motor.ValorParam(dcUpd, "CodTipoDocumento", CodTipoDocumento);
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            // Bound to the same value as CodEmpleado. For example, Actualizar(5, 3, "123", …, 77,
            // …) updates rows with execution 5, program 3 and employee 77, setting
            // NumDocParticipante to "123".
            Motor.ValorParam(dcUpd, "CodEmpleadoFiltro", CodEmpleado);
            Motor.ValorParam(dcUpd, "Relacion", Relacion);
            Motor.ValorParam(dcUpd, "Asiste", Asiste);
            Motor.ValorParam(dcUpd, "Nombre", Nombre);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS", "ParticipanteProgramaSalud", "U", AuditarConsulta);
        }

        /// <summary>
        /// The program code comes before the execution code here, the reverse of Borrar and
        /// Insertar, so positional callers must follow this order.
        /// </summary>
        public void Seleccionar(decimal CodProgramaSalud, decimal CodEjecucionProgramaSalud, string NumDocParticipante)
        {
            
            String AuditarConsulta = " CodEjecucionProgramaSalud="+CodEjecucionProgramaSalud.ToString()+ " CodProgramaSalud="+CodProgramaSalud.ToString()+ " NumDocParticipante="+NumDocParticipante.ToString(); 
            Motor.Seguridad.Permiso("ParticipanteProgramaSalud", "S");
            Motor.ValorParam(dcSel, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
            Motor.ValorParam(dcSel, "CodProgramaSalud", CodProgramaSalud);
            Motor.ValorParam(dcSel, "NumDocParticipante", NumDocParticipante);
            // The result lands in the ParticipanteProgramaSalud_TSS table that DataSource reads.
            Motor.CargarDatos(dsParticipanteProgramaSalud, daDatos, "ParticipanteProgramaSalud_TSS");
            Motor.Auditoria.Pista("SS", "ParticipanteProgramaSalud", "S", AuditarConsulta);
            
        }

        

        public void Borrar(decimal CodEjecucionProgramaSalud, decimal CodProgramaSalud, string NumDocParticipante)
        {
            String AuditarConsulta = " CodEjecucionProgramaSalud="+CodEjecucionProgramaSalud.ToString()+ " CodProgramaSalud="+CodProgramaSalud.ToString()+ " NumDocParticipante="+NumDocParticipante.ToString(); 
            Motor.Seguridad.Permiso("ParticipanteProgramaSalud", "D");
            Motor.ValorParam(dcDel, "CodEjecucionProgramaSalud", CodEjecucionProgramaSalud);
            Motor.ValorParam(dcDel, "CodProgramaSalud", CodProgramaSalud);
            Motor.ValorParam(dcDel, "NumDocParticipante", NumDocParticipante);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SS", "ParticipanteProgramaSalud", "D", AuditarConsulta);
        }

        public DataTable DataSource
        {
            get { return dsParticipanteProgramaSalud.Tables["ParticipanteProgramaSalud_TSS"]; }
        }
        

        public void CargarFiltro(Object CodEjecucionProgramaSalud, Object CodProgramaSalud)
        {
            String CadenaSql, CadenaWhere, Where;
            CadenaWhere = "";
            Where = " Where ";

            CadenaSql = "Select NumDocParticipante, Nombre, Empleado, Relacion From ParticipanteProgramaSalud_TSS, Empleado_VIPP Where ParticipanteProgramaSalud_TSS.CodEmpleado = Empleado_VIPP.CodEmpleado";
            // The base query already has a WHERE clause for the join, so each optional filter is
            // appended with " And ". The earlier " Where " value is overwritten before use.
            Where = " And ";
            // An argument whose ToString() is empty adds no condition. CargarFiltro(5, "") filters
            // by execution only, giving "...CodEmpleado And CodEjecucionProgramaSalud=" plus
            // Motor.Sql.Numero("5"). A null argument throws.
            if (CodEjecucionProgramaSalud.ToString()!= "")
                CadenaWhere = Where + "CodEjecucionProgramaSalud=" + Motor.Sql.Numero(CodEjecucionProgramaSalud.ToString());

            if (CodProgramaSalud.ToString() != "")
                CadenaWhere += Where + "CodProgramaSalud=" + Motor.Sql.Numero(CodProgramaSalud.ToString());

            // A new command, dataset and adapter are created on every call, replacing the previous
            // filter objects.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro =  new ParticipanteProgramaSaludFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            dcSelFiltro.CommandText = CadenaSql + CadenaWhere;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro",true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }


        /// <summary>
        /// Returns the "Filtro" table of the dataset loaded by the last CargarFiltro call.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }




        public string ObtenerNombreParticipante(string NumDocParticipante)
        {

            IDbCommand DCSeleccionar;
            
            string Nombre = "";

            using (DCSeleccionar = Motor.CrearCommand(cnBD))
            {
                // The participant document string is bound as parameter "NumVinculacion" and
                // compared against CodEmpleado in Empleado_VIPP. LeerEscalar receives "" as its
                // second argument.
                DCSeleccionar.CommandText = "SELECT Empleado " +
                                            " FROM Empleado_VIPP " +
                                            " WHERE CodEmpleado = " + Motor.CrearParam(DCSeleccionar, "NumVinculacion", NumDocParticipante);
                Nombre = Motor.LeerEscalar(DCSeleccionar, "").ToString();
            }


            // Caps the name at 40 characters. A 55-character name returns its first 40; shorter
            // names are returned unchanged.
            return Nombre.Length > 40 ? Nombre.Substring(0, 40) : Nombre;
        }

        public decimal ObtenerCodTipoDocumentoParticipante(string NumDocParticipante)
        {

            IDbCommand DCSeleccionar;
            decimal CodTipoDoc = 0;
            using (DCSeleccionar = Motor.CrearCommand(cnBD))
            {
                DCSeleccionar.CommandText = "SELECT CodTipoDocumento "+
                                            " FROM Empleado_VIPP " +
                                            " WHERE CodEmpleado = " + Motor.CrearParam(DCSeleccionar, "NumVinculacion", NumDocParticipante);
                // The scalar is converted through its string form, with 0 passed as LeerEscalar's
                // second argument. Text that is not numeric makes decimal.Parse throw a
                // FormatException.
                CodTipoDoc = decimal.Parse(Motor.LeerEscalar(DCSeleccionar, 0).ToString());
            }

            return CodTipoDoc;
        }

    }

}
