/*
 * Answers single-value lookups against the HR and occupational-safety tables: names, codes, dates,
 * counts and yes/no checks for employees, risk sources, panoramas, areas and related catalogs.
 * Most methods build one SQL string by concatenation and run it through Motor.LeerEscalar with a
 * fallback value, then convert the scalar with a cast, Convert or ToString. Text arguments are
 * wrapped by Motor.Sql.Cadena, while numeric codes are spliced in with ToString.
 * ValidaAntiguedadCargo and ObtenerDatosAfectacion fill a DataSet through Motor's connection,
 * command and adapter factories and CargarDatos. The two incapacity methods walk a chain of
 * extension records with repeated queries. The class keeps no fields of its own, so calls are
 * independent of each other and can run in any order.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{    
    /// <summary>
    /// Groups the lookups on top of BaseBD, which receives the database engine; every query below
    /// goes through the Motor it exposes.
    /// </summary>
    public class ClasesGeneralesBD : BaseBD
    {
        /// <summary>
        /// Only forwards the engine to BaseBD, because the class adds no setup of its own.
        /// </summary>
        public ClasesGeneralesBD(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// The disposing branch is empty because the class declares no fields to release;
        /// base.Dispose must still be called so BaseBD can clean up what it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the Empleado column for the code. The (string) cast throws InvalidCastException
        /// if the scalar comes back as anything other than a string or null, so the column must be
        /// textual.
        /// </summary>
        public string ValidaEmpleado(decimal CodEmpleado)
        {
            string sql = "Select Empleado From Empleado_VIPP Where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        // Empleado Activo = 1  Empleado No Activo =  0
        public int ValidaEmpleadoActivo(decimal CodEmpleado)
        {
            string sql;
            int vinculacion = 0;

            // Joins the employee with its vinculaciones and sorts by FECHACREACION descending, so
            // a read of the first row reflects the newest vinculación's CodVinculacionEstado;
            // Convert.ToInt32 turns that state into the returned int.
            sql = "Select t2.CodVinculacionEstado From Empleado_VIPP t, Vinculacion_TPP t2 Where t.CodEmpleado = t2.CodEmpleado AND t.CodEmpleado=" + CodEmpleado.ToString() + "  ORDER BY FECHACREACION DESC";
            vinculacion = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            return vinculacion;
        }

        public string ValidaEmpleadoCOPASST(decimal CodEmpleado)
        {
            string sql = "SELECT 1 FROM COMITEPARITARIODET_TSS t1, COMITEPARITARIO_TSS t2, TIPOCOMITEPARITARIO_TSO t3 WHERE t1.CODCOMITEPARITARIO = t2.CODCOMITEPARITARIO AND t2.CODTIPOCOMITEPARITARIO = t3.CODTIPOCOMITEPARITARIO AND t3.TIPOCOMITEPARITARIO = 'COPASST' AND t1.CodEmpleado=" + CodEmpleado.ToString();
            // The query selects the literal 1 when the employee sits on a committee whose type is
            // 'COPASST', so the result is "1" for a member; Convert.ToString is used rather than a
            // cast because the scalar is numeric.
            string Empleado = Convert.ToString(Motor.LeerEscalar(sql, "0"));
            return Empleado;
        }

        public int ValidaRepeticionInspeccionPESV(Object CodEmpleado, Object Placa, Object Fecha)
        {
            string sql;
            int CantInspecciones = 0;

            // Counts a same-day repeat: a match needs the same Placa, the same CodEmpleado, ACTIVO
            // = 1 and a FECHA whose date part equals Fecha written as yyyy-MM-dd, so the time of
            // day is ignored. The query selects 1, so a match yields 1 rather than a real count.
            sql = "Select 1 From PESVINSPECCION_TSS Where Placa=" + Motor.Sql.Cadena(Convert.ToString(Placa)) + " AND CAST(FECHA AS DATE) = '" + Convert.ToDateTime(Fecha).ToString("yyyy-MM-dd") + "' AND CodEmpleado = " + Motor.Sql.Cadena(CodEmpleado.ToString()) + " AND ACTIVO = 1";
            CantInspecciones = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            return CantInspecciones;
        }

        public int ValidaRepeticionEncuestaPESV(Object CodEmpleado, Object Fecha)
        {
            string sql;
            int CantInspecciones = 0;

            // The date comparison depends on the provider. On OracleClient the column is cast to
            // DATE, turned to text with TO_CHAR and compared with Fecha written as dd/MM/yy, where
            // '/' is the current culture's date separator. Other providers compare CAST(FECHA AS
            // DATE) with a yyyy-MM-dd literal. Either way a match yields 1.
            sql = "Select 1 From PESVENCUESTA_TSS Where " + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? "TO_CHAR(CAST(FECHA AS DATE))" : "CAST(FECHA AS DATE)") + " = '" + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? Convert.ToDateTime(Fecha).ToString("dd/MM/yy") : Convert.ToDateTime(Fecha).ToString("yyyy-MM-dd")) + "' AND CodEmpleado = " + Motor.Sql.Cadena(CodEmpleado.ToString()) + " AND ACTIVO = 1";
            CantInspecciones = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            return CantInspecciones;
        }

        public DateTime ValidaEmpleadoInicioEmpresa(decimal CodEmpleado)
        {
            // Unlike most lookups here, codempleado is compared with a quoted text literal, and
            // only the row with tiporeg = '2' is read.
            string sql = "select fechaingresoempresa from VINCULACIONDET_VIPP where tiporeg = '2' AND codempleado = '" + CodEmpleado.ToString() + "'";
            // If the scalar comes back null, Convert.ToDateTime returns DateTime.MinValue instead
            // of throwing, so callers may see that value for an employee with no matching row.
            DateTime fecha = Convert.ToDateTime(Motor.LeerEscalar(sql, null));
            return fecha;
        }

        public int ValidaPlacaPESV(string Placa)
        {
            string sql;
            int CantPlacaPESV = 0;

            // Yields 1 when an active vehicle with this Placa exists; the caller's int carries
            // that flag.
            sql = "Select 1 From PESVVEHICULO_TSS Where Placa=" + Motor.Sql.Cadena(Placa) + " AND ACTIVO = 1";
            CantPlacaPESV = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            return CantPlacaPESV;
        }

        public string ValidaEmpleadoEPS(decimal CodEmpleado)
        {
            // Reads the Tercero linked to the employee through the fund row whose FondoTipo is
            // 'Salud'. The AFP and ARL lookups below differ only in that literal.
            string sql = "select Tercero from FONDOXEMPLEADO_VUPP where FondoTipo='Salud' AND CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoAFP(decimal CodEmpleado)
        {
            string sql = "select Tercero from FONDOXEMPLEADO_VUPP where FondoTipo='Pension' AND CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoHijos(decimal CodEmpleado)
        {
            // COUNT(*) always returns a number, so Convert.ToString gives digits; two family rows
            // with CODPARENTESCO 3 or 4 give "2".
            string sql = "select Count(*) from FAMILIAR_TPP where CODPARENTESCO IN (3,4) AND CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = Convert.ToString(Motor.LeerEscalar(sql, 0));
            return Empleado;
        }

        public string ValidaEmpleadoARL(decimal CodEmpleado)
        {
            string sql = "select Tercero from FONDOXEMPLEADO_VUPP where FondoTipo='Riesgos Profesionales' AND CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoBrigada(decimal CodEmpleado)
        {
            // Same pattern as the COPASST check: the selected literal 1 becomes "1" when the
            // employee appears in the view, and the string fallback passed is "0".
            string sql = "SELECT 1 FROM GRUPOAPOYOEMERGENCIAS_VUSO WHERE CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = Convert.ToString(Motor.LeerEscalar(sql, "0"));
            return Empleado;
        }

        public string ValidaEmpleadoCargo(decimal CodEmpleado)
        {
            // Follows employee to vinculaciondet row with tiporeg = 2 to cargoempresa, and returns
            // that position's name. The next method adds CENTROCOSTO_TPP to the same join to
            // return the cost-centre name instead.
            string sql = "select cargoempresa from cargoempresa_tpp t1, vinculaciondet_tpp t2, empleado_tpp t3 where t1.codcargoempresa = t2.codcargoempresa AND t2.tiporeg = 2 AND t2.codempleado = t3.codempleado AND t3.CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoDespachi(decimal CodEmpleado)
        {
            string sql = "select tcc.CENTROCOSTO from CENTROCOSTO_TPP tcc,  cargoempresa_tpp t1, vinculaciondet_tpp t2, empleado_tpp t3 where t2.CODCENTROCOSTO = tcc.CODCENTROCOSTO AND t1.codcargoempresa = t2.codcargoempresa AND t2.tiporeg = 2 AND t2.codempleado = t3.codempleado AND t3.CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoCorreo(decimal CodEmpleado)
        {
            string sql = "select email from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoCodCargo(decimal CodEmpleado)
        {
            // Same join as the position-name lookup, but returns codcargo and sorts by
            // NUMVINCULACION descending, so a first-row read takes the highest vinculación number.
            string sql = "select codcargo from cargoempresa_tpp t1, vinculaciondet_tpp t2, empleado_tpp t3 where t1.codcargoempresa = t2.codcargoempresa AND t2.tiporeg = 2 AND t2.codempleado = t3.codempleado AND t3.CodEmpleado=" + CodEmpleado.ToString() + " ORDER BY NUMVINCULACION DESC";
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        /// <summary>
        /// Totals time spent in one position (optionally one cost centre) over every matching
        /// vinculación detail row and formats it as "N Año(s) M Mes(es)". A month is 30 days. Whole
        /// years are peeled off each row, and leftover months accumulate in mesesNiv, which is
        /// carried into a year once per row. Example: a closed 400-day row gives round(13.33)=13
        /// months, so 1 year with 1 left over; a closed 200-day row then adds 6.67 months
        /// fractionally; total "1 Año(s) 8 Mes(es)". With no rows the result is "0 Año(s) 0
        /// Mes(es)".
        /// </summary>
        public string ValidaAntiguedadCargo(decimal CodEmpleado, string CodCargo, string CodCentroCosto = "")
        {
            string Antiguedad;

            IDbConnection dbConnection = Motor.CrearConnection();
            IDbCommand dbcmd = Motor.CrearCommand(dbConnection);
            IDbDataAdapter dpVinculacionDet = Motor.CrearDataAdapter(dbcmd);
            DataSet dsVinculacionDet = new DataSet();

            // The employee code is quoted as text here, while CodCargo goes through
            // Motor.Sql.Cadena.
            dbcmd.CommandText = "select fechaini, fechafin from VINCULACIONDET_VIPP where codempleado = '" + CodEmpleado.ToString()
                + "' AND codcargo = " + Motor.Sql.Cadena(CodCargo);
            // An empty CodCentroCosto means the cost-centre filter is left off, so rows from every
            // centre count.
            if (CodCentroCosto != "")
            {
                dbcmd.CommandText += " AND codcentrocosto = " + Motor.Sql.Cadena(CodCentroCosto);
            }
            // Ordering by fechaini makes rows arrive oldest first; the totals do not depend on
            // that order except for when the single per-row carry of mesesNiv happens.
            dbcmd.CommandText += "order by fechaini";

            // Fills the DataSet table named VINCULACIONDET_VIPP, which is the exact name the loop
            // below reads back.
            Motor.CargarDatos(dsVinculacionDet, dpVinculacionDet, "VINCULACIONDET_VIPP");

            int anos = 0;
            int meses = 0;
            double mesesNiv = 0.0;

            // anos and mesesNiv persist across rows. meses is recomputed for each row before it is
            // used.
            foreach (DataRow rowVinculacionDet in dsVinculacionDet.Tables["VINCULACIONDET_VIPP"].Rows)
            {
                DateTime fechaInicio = DateTime.Now;
                DateTime fechaFin = DateTime.Now;

                // Rows without a start date contribute nothing at all, not even a carry check.
                if (!(rowVinculacionDet["fechaini"] == DBNull.Value))
                {
                    fechaInicio = Convert.ToDateTime(rowVinculacionDet["fechaini"]);
                    if (rowVinculacionDet["fechafin"] != DBNull.Value)
                    {
                        fechaFin = Convert.ToDateTime(rowVinculacionDet["fechafin"]);
                        // Math.Round uses banker's rounding by default, so 375 days (12.5 months)
                        // rounds to 12. That is not over 12, so the else branch adds the unrounded
                        // 12.5 instead.
                        meses = Convert.ToInt32(Math.Round((fechaFin - fechaInicio).TotalDays / 30));
                        if (meses > 12)
                        {
                            // Only reached for more than 12 rounded months. Each full 12 becomes a
                            // year, so 27 months gives 2 years and leaves 3.
                            while (meses >= 12)
                            {
                                anos++;
                                meses -= 12;
                            }

                            // Only the whole remainder is added here; the fractional part of the
                            // row is discarded, unlike in the else branch.
                            if (meses > 0)
                            {
                                mesesNiv += meses;
                            }

                        }
                        else
                        {
                            // Up to 12 rounded months, the exact fraction is kept. Example: 200
                            // days adds 6.67, which is rounded only when the final text is built.
                            mesesNiv += (fechaFin - fechaInicio).TotalDays / 30;
                        }
                    }
                    else
                    {
                        // For a row still open, the span runs to the current time. A start date in
                        // the future makes the row add nothing.
                        if (fechaInicio < DateTime.Now)
                        {
                            // Same year and month split as the closed-row branch, measured against
                            // DateTime.Now, so the result changes with the time of the call.
                            meses = Convert.ToInt32(Math.Round((DateTime.Now - fechaInicio).TotalDays / 30));
                            if (meses > 12)
                            {
                                while (meses >= 12)
                                {
                                    anos++;
                                    meses -= 12;
                                }

                                if (meses > 0)
                                {
                                    mesesNiv += meses;
                                }

                            }
                            else
                            {
                                mesesNiv += (DateTime.Now - fechaInicio).TotalDays / 30;
                            }
                        }
                    }

                    // The carry happens at most once per row, so 12 or more accumulated loose
                    // months become one year and the rest stays in mesesNiv.
                    if (mesesNiv >= 12)
                    {
                        mesesNiv -= 12;
                        anos += 1;
                    }
                }
            }
            // mesesNiv is rounded only here. 7.67 shows as 8, and 2.5 shows as 2 under banker's
            // rounding.
            Antiguedad = anos.ToString() + " Año(s) " + Math.Round(mesesNiv).ToString() + " Mes(es)";
            return Antiguedad;
        }

        public DateTime ValidaEmpleadoFechaNcimiento(decimal CodEmpleado)
        {
            string sql = "select fechanacimiento from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            // Same null behavior as the other date lookups: a null scalar becomes
            // DateTime.MinValue.
            DateTime Empleado = Convert.ToDateTime(Motor.LeerEscalar(sql, null));
            return Empleado;
        }

        public string ObtenerSexoEmpleado(decimal CodEmpleado)
        {
            // The CASE maps only 'M' and 'F'; any other Sexo yields NULL. ValidaEmpleadoGenero
            // below runs the same mapping under a different column alias.
            string sql = "select CASE Sexo WHEN 'M' THEN 'Masculino' WHEN 'F' THEN 'Femenino' END Sexo from EMPLEADO_TPP where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoGenero(decimal CodEmpleado)
        {
            string sql = "select CASE sexo WHEN 'F' THEN 'Femenino' WHEN 'M' THEN 'Masculino' END as Genero from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaProcesoProductivo(decimal CodProcesoProductivo)
        {
            string sql = "Select ProcesoProductivo from ProcesoProductivo_TSS where CodProcesoProductivo=" + CodProcesoProductivo.ToString();
            string Descrip = (string)Motor.LeerEscalar(sql, "");
            return Descrip;
        }

        public string ValidaActividadEconomica(decimal CodActividadEconomica)
        {
            string sql = "Select ActividadEconomica  from ActividadEconomica_TSS where CodActividadEconomica =" + CodActividadEconomica.ToString();
            string Descrip = (string)Motor.LeerEscalar(sql, "");
            return Descrip;
        }

        public string ValidaAreaTrabajoPadre(string CodPadre)
        {
            // Only matches an area that is flagged as a group (EsGrupo='S'), so a leaf area code
            // returns no name.
            string sql = "Select AreaTrabajo from AreaTrabajo_TSS where CodAreaTrabajo=" + Motor.Sql.Cadena(CodPadre) + " and EsGrupo='S'";
            string AreaTrabajo = (string)Motor.LeerEscalar(sql, "");
            return AreaTrabajo;
        }

        public bool ValidaAreaTrabajo(string CodAreaTrabajo)
        {
            string sql = "Select AreaTrabajo From AreaTrabajo_TSS where CodAreaTrabajo=" + Motor.Sql.Cadena(CodAreaTrabajo);
            string AreaTrabajo = (string)Motor.LeerEscalar(sql, "");
            // The bool is inverted relative to a found name: true means the lookup produced an
            // empty string. ValidaFactorRiesgo, ValidaActividadPanorama, ValidaFuenteRiesgo and
            // ValidaPanorama follow the same convention.
            if (AreaTrabajo == "")
                return true;
            else
                return false;
        }

        public string ValidaAreasTrabajo(string CodAreaTrabajo)
        {
            // Reads from the AreaTrabajo_VIBS view rather than the base table used by
            // ValidaAreaTrabajo, and returns the name itself.
            string sql = "Select AreaTrabajo From AreaTrabajo_VIBS where CodAreaTrabajo=" + Motor.Sql.Cadena(CodAreaTrabajo);
            string AreaTrabajo = (string)Motor.LeerEscalar(sql, "");
            return AreaTrabajo;
        }

        public string ValidaCentroTrabajo(decimal CodCentroTrabajo)
        {
            string sql = "Select CentroTrabajo From CentroTrabajo_TSS Where CodCentroTrabajo=" + CodCentroTrabajo.ToString();
            string CentroTrabajo = (string)Motor.LeerEscalar(sql, "");
            return CentroTrabajo;
        }

        public string ValidaCiudad(decimal CodCiudad)
        {
            string Q;
            string sql = "Select Ciudad from Ciudad_TH where CodCiudad=" + CodCiudad.ToString();
            Q = (string)Motor.LeerEscalar(sql, "");
            return Q;
        }

        public string ValidaAmenaza(decimal CodAmenaza)
        {
            string sql = "Select Amenaza From Amenaza_TSS Where CodAmenaza=" + CodAmenaza.ToString();
            string Amenaza = (string)Motor.LeerEscalar(sql, "");
            return Amenaza;
        }

        public bool ValidaFactorRiesgo(decimal CodFactorRiesgo)
        {
            string sql = "Select FactorRiesgo From FactorRiesgo_TSS Where CodFactorRiesgo=" + CodFactorRiesgo.ToString();
            string FactorRiesgo = (string)Motor.LeerEscalar(sql, "");
            if (FactorRiesgo == "")
                return true;
            else
                return false;
        }

        public bool ValidaActividadPanorama(decimal CodActividadPanorama)
        {
            string sql = "Select ActividadPanorama from ActividadPanorama_TSS  Where CodActividadPanorama=" + CodActividadPanorama.ToString();
            string ActividadPanorama = (string)Motor.LeerEscalar(sql, "");
            if (ActividadPanorama == "")
                return true;
            else
                return false;
        }

        public string ValidaCodActividadPanorama(decimal CodActividadPanorama)
        {
            string sql = "Select ActividadPanorama from ActividadPanorama_TSS  Where CodActividadPanorama=" + CodActividadPanorama.ToString();
            string ActividadPanorama = (string)Motor.LeerEscalar(sql, "");
            return ActividadPanorama;
        }

        public string ValidaFactorRiesgos(decimal CodFactorRiesgo, decimal CodGrupoRiesgo)
        {
            string sql = "Select FactorRiesgo From FactorRiesgo_TSS Where CodFactorRiesgo=" + CodFactorRiesgo.ToString();
            // A CodGrupoRiesgo of -1 leaves out the group filter, so the factor matches in any
            // group.
            if (CodGrupoRiesgo != -1)
                sql = sql + " and CodGrupoRiesgo = " + CodGrupoRiesgo.ToString();
            string FactorRiesgo = (string)Motor.LeerEscalar(sql, "");
            return FactorRiesgo;
        }


        public bool ValidaFuenteRiesgo(decimal CodFuenteRiesgo)
        {
            string sql = "Select FuenteRiesgo From FuenteRiesgo_TSS Where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString();
            string FuenteRiesgo = (string)Motor.LeerEscalar(sql, "");
            if (FuenteRiesgo == "")
                return true;
            else
                return false;
        }

        public string ValidaPanorama2(decimal CodPanorama)
        {
            string sql = "Select Panorama From Panorama_TSS Where CodPanorama=" + CodPanorama.ToString();
            string Descrip = (string)Motor.LeerEscalar(sql, "");
            return Descrip;
        }

        public bool ValidaPanorama(decimal CodPanorama)
        {
            string sql = "Select Panorama From Panorama_TSS Where CodPanorama=" + CodPanorama.ToString();
            string Descrip = (string)Motor.LeerEscalar(sql, "");
            if (Descrip == "")
                return true;
            else
                return false;
        }

        public string ValidaInstrumento(decimal CodInstrumento, string Modo)
        {
            // Restricts the source to class 'I'. When Modo is anything but "U", NOT EXISTS also
            // rejects a source that already has an Instrumento_TSS row. Sustancia ('S') and
            // Residuo ('R') below repeat this against their own detail tables.
            string sql = "Select FuenteRiesgo from FuenteRiesgo_TSS	FR where CodFuenteRiesgoClase='I' and CodFuenteRiesgo=" + CodInstrumento.ToString();
            if (Modo != "U")
                sql += " and not exists (Select *  From Instrumento_TSS I  Where FR.CodFuenteRiesgo = I.CodFuenteRiesgo)";
            string FactorRiesgo = (string)Motor.LeerEscalar(sql, "");
            return FactorRiesgo;
        }

        public string ValidaSustancia(decimal CodSustancia, string Modo)
        {
            string sql = " Select FuenteRiesgo From FuenteRiesgo_TSS FR where CodFuenteRiesgoClase='S' and CodFuenteRiesgo=" + CodSustancia.ToString();
            if (Modo != "U")
                sql += " and not exists (Select *  From Sustancia_TSS S  Where FR.CodFuenteRiesgo = S.CodFuenteRiesgo)";
            string FactorRiesgo = (string)Motor.LeerEscalar(sql, "");
            return FactorRiesgo;
        }

        public string ValidaResiduo(decimal CodResiduo, string Modo)
        {
            string sql = " Select FuenteRiesgo From FuenteRiesgo_TSS FR where CodFuenteRiesgoClase='R' and CodFuenteRiesgo=" + CodResiduo.ToString();
            if (Modo != "U")
                sql += " and not exists (Select *  From Residuo_TSS R  Where FR.CodFuenteRiesgo = R.CodFuenteRiesgo)";
            string FactorRiesgo = (string)Motor.LeerEscalar(sql, "");
            return FactorRiesgo;
        }

        public string ValidaSustancias(decimal CodSustancia, string SustanciaTipo)
        {
            // Unlike ValidaSustancia, this requires an existing Sustancia_TSS row of the given
            // SustanciaTipo, so a source without substance detail returns nothing.
            string sql = "Select FuenteRiesgo From FuenteRiesgo_TSS FR  Where CodFuenteRiesgoClase='S'  and CodFuenteRiesgo=" +CodSustancia.ToString()+ " and exists (Select * from Sustancia_TSS ST  Where ST.CodFuenteRiesgo = FR.CodFuenteRiesgo  and SustanciaTipo=" +Motor.Sql.Cadena(SustanciaTipo)+")";
            string Descrip = (string)Motor.LeerEscalar(sql, "");
            return Descrip;
        }

        public string ValidaResiduos(decimal CodResiduo, decimal CodResiduoTipo)
        {
            // Mirrors ValidaSustancias for class 'R', matching the residue detail on the numeric
            // CodResiduoTipo.
            string sql = "Select FuenteRiesgo From FuenteRiesgo_TSS FR  Where CodFuenteRiesgoClase='R'  and CodFuenteRiesgo=" + CodResiduo.ToString() + " and exists (Select * from Residuo_TSS R  Where R.CodFuenteRiesgo = FR.CodFuenteRiesgo  and CodResiduoTipo=" + CodResiduoTipo.ToString() + ")";
            string Descrip = (string)Motor.LeerEscalar(sql, "");
            return Descrip;
        }

        public string ValidaFuenteRiesgos(decimal CodFuenteRiesgo, string CodFuenteRiesgoClase)
        {
            string sql = "Select FuenteRiesgo From FuenteRiesgo_TSS FR Where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString();
            // An empty class leaves out the class filter; a non-empty one is quoted by
            // Motor.Sql.Cadena.
            if (CodFuenteRiesgoClase != "")
                sql = sql + " and CodFuenteRiesgoClase=" + Motor.Sql.Cadena(CodFuenteRiesgoClase);
            string FuenteRiesgo = (string)Motor.LeerEscalar(sql, "");
            return FuenteRiesgo;
        }


        public string ValidaAmenazas(decimal CodAmenaza, string Afectado)
        {
            string sql = "Select Amenaza From Amenaza_TSS A Where CodAmenaza=" + CodAmenaza.ToString() + " and Afectado=" + Motor.Sql.Cadena(Afectado);
            string Amenaza = (string)Motor.LeerEscalar(sql, "");
            return Amenaza;
        }

        public string ValidaSustanciaPropiedadAsignada(decimal CodFuenteRiesgo, decimal CodSustanciaPropiedad)
        {
            // Assignment checks like this one select a key column of a cross-reference table, so a
            // non-empty result means the pairing already exists. The methods down to
            // ValidaPrevencionPanoramaAsignada repeat the pattern for other pairs.
            var sql = "Select CodFuenteRiesgo From PropiedadXSustancia_TSS where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " and CodSustanciaPropiedad=" + CodSustanciaPropiedad.ToString();
            string Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }


        /// <summary>
        /// ToString on the scalar rather than a cast, so a numeric key comes back as its digits.
        /// </summary>
        public string ValidaPanoramaRecursoAsignado(decimal CodPanorama, decimal CodRecurso)
        {
            string sql = "Select CodPanorama from RecursoXPanorama_TSS  Where CodPanorama=" + CodPanorama.ToString() + " and CodRecurso=" + CodRecurso.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public string ValidaSustanciaViaAsignada(decimal CodFuenteRiesgo, decimal CodViaAbsorcion)
        {
            string sql = "Select CodFuenteRiesgo from ViaAbsorcionXSustancia_TSS  Where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " and CodViaAbsorcion=" + CodViaAbsorcion.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public string ValidaResiduoTratamientoAsignado(decimal CodFuenteRiesgo, decimal CodResiduoTratamiento)
        {
            string sql = "Select CodFuenteRiesgo From TratamientoXResiduo_TSS  where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " and CodResiduoTratamiento=" + CodResiduoTratamiento.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public string ValidaAmenazaFuenteRiesgoAsignada(decimal CodFuenteRiesgo, decimal CodAmenaza)
        {
            string sql = "Select CodFuenteRiesgo From AmenazaXFuenteRiesgo_TSS  where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " and CodAmenaza=" + CodAmenaza.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public string ValidaPrevencionAmenazaAsignada(decimal CodAmenaza, decimal CodPrevencion)
        {
            string sql = "Select CodAmenaza From PrevencionXAmenaza_TSS  Where CodAmenaza=" + CodAmenaza.ToString() + " and CodPrevencion=" + CodPrevencion.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public string ValidaActividadPanoramaAsignada(decimal CodPanorama, decimal CodPanoramaDet, decimal CodActividadPanorama)
        {
            string sql = "Select CodPanoramaDet from ActividadXPanoramaDet_TSS  Where CodPanoramaDet = " + CodPanoramaDet.ToString() + " and CodPanorama=" + CodPanorama.ToString() + " and CodActividadPanorama=" + CodActividadPanorama.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public string ValidaPrevencionPanoramaAsignada(decimal CodPanorama, decimal CodPanoramaDet, decimal CodPrevencion)
        {
            string sql = "Select CodPanoramaDet from PrevencionXPanorama_TSS  Where CodPanoramaDet = " + CodPanoramaDet.ToString() + " and CodPanorama=" + CodPanorama.ToString() + " and CodPrevencion=" + CodPrevencion.ToString();
            var Q = Motor.LeerEscalar(sql, "").ToString();
            return Q;
        }

        public bool ValidarEmpleado(decimal CodEmpleado)
        {
            string sql = "Select 1 From Empleado_VIPP Where CodEmpleado=" + CodEmpleado.ToString();
            // The scalar is turned into text and parsed as decimal. Zero maps to false and any
            // other value to true, so the selected literal 1 means the employee exists.
            decimal Q = decimal.Parse(Motor.LeerEscalar(sql, 0).ToString());
            if (Q == decimal.Zero)
                return false;
            else
                return true;
        }

        public string ObtenerRegistroCondicionesSalud(string CodEmpleado)
        {
            string sql = "SELECT CODREGISTRO FROM CONDICIONESSALUD_TSS Where CodEmpleado=" + Motor.Sql.Cadena(CodEmpleado);
            string codregistro = Motor.LeerEscalar(sql, "").ToString();
            return codregistro;
        }

        public DateTime ValidaFechaGestion()
        {
            string sql;
            DateTime fechagestion;
            fechagestion = new DateTime();
            sql = "SELECT FECHAGESTION FROM EVALUACIONESTANDARES_VUSO where ESTADO = 'Verificado'";
            // The value goes through ToString and DateTime.Parse, which both use the current
            // culture. new DateTime() (DateTime.MinValue) is the fallback passed in.
            fechagestion = DateTime.Parse(Motor.LeerEscalar(sql, new DateTime()).ToString());
            return fechagestion;
        }

        public string ObtenerPuntuacion()
        {
            string sql = "SELECT PUNTUACION FROM EVALUACIONESTANDARES_VUSO where ESTADO = 'Verificado'";
            string puntuacion = Motor.LeerEscalar(sql, "").ToString();
            return puntuacion;
        }

        public string ValidaEmpleadoTipoContrato(decimal CodEmpleado)
        {
            // Same employee, vinculación and position join as ValidaEmpleadoCargo, extended to
            // nivelcontratacion_tpp to return the hiring level's name.
            string sql = "select t4.NIVELCONTRATACION from cargoempresa_tpp t1, vinculaciondet_tpp t2, empleado_tpp t3, nivelcontratacion_tpp t4 where t4.CODNIVELCONTRATACION = t2.CODNIVELCONTRATACION AND t1.codcargoempresa = t2.codcargoempresa AND t2.tiporeg = 2 AND t2.codempleado = t3.codempleado AND t3.CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public DateTime ValidaEmpleadoRetiroEmpresa(decimal CodEmpleado)
        {
            // Same shape as ValidaEmpleadoInicioEmpresa but reads retirofecha; a null scalar also
            // becomes DateTime.MinValue.
            string sql = "select retirofecha from VINCULACIONDET_VIPP where tiporeg = '2' AND codempleado = '" + CodEmpleado.ToString() + "'";
            DateTime fecha = Convert.ToDateTime(Motor.LeerEscalar(sql, null));
            return fecha;
        }

        public string ValidaEmpleadoContratista(decimal CodEmpleado)
        {
            string sql;
            string Empleado = "N";
            // Selects the literal 'S' only when the employee's state is named 'Contratista'; the
            // returned string is whatever Convert.ToString makes of the scalar.
            sql = "select 'S' from EMPLEADO_TPP t, ESTADOEMPLEADO_TPP t1 WHERE t.CODESTADOEMPLEADO = t1.CODESTADOEMPLEADO AND t1.ESTADOEMPLEADO = 'Contratista' AND t.CODEMPLEADO =" + CodEmpleado.ToString();
            Empleado = Convert.ToString(Motor.LeerEscalar(sql, ""));
            return Empleado;
        }

        public decimal ValidaBasicoVinculacion(decimal CodEmpleado)
        {
            string sql;
            decimal basico;
            basico = 0;
            // The CASE picks basicoencargo when gradoencargo is set and basico otherwise, so one
            // query returns whichever salary applies to the tiporeg '2' row.
            sql = "select (case when gradoencargo is null then basico else basicoencargo end) basico from VINCULACIONDET_TPP where tiporeg = '2' AND codempleado = '" + CodEmpleado.ToString() + "'";
            basico = decimal.Parse(Motor.LeerEscalar(sql, 0).ToString());
            return basico;
        }

        public string ValidaEmpleadoCorreoPersonal(decimal CodEmpleado)
        {
            string sql = "select emailpersonal from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoDireccion(decimal CodEmpleado)
        {
            string sql = "select direccion from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaTurnoEmpleado(decimal CodEmpleado)
        {
            string sql = @"select T.TURNO from VINCULACIONDET_tpp VD 
                   INNER JOIN TURNO_TPP T ON T.CODTURNO = VD.CODTURNO
                   where VD.tiporeg = '2' AND VD.CODEMPLEADO = " + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string CalculaLongitudArbolFormato(decimal CodArbolFormato, decimal Nivel)
        {
            string sql = "Select Longitud from ArbolFormatoDet_TH where CodArbolFormato=" + CodArbolFormato.ToString() + " and Nivel=" + Nivel.ToString();
            string Longitud = Motor.LeerEscalar(sql, "").ToString();
            return Longitud;
        }

        public string ValidaEmpleadoCelular(decimal CodEmpleado)
        {
            string sql = "select movil from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public string ValidaEmpleadoTelefono(decimal CodEmpleado)
        {
            string sql = "select Telefono from empleado_tpp where CodEmpleado=" + CodEmpleado.ToString();
            string Empleado = (string)Motor.LeerEscalar(sql, "");
            return Empleado;
        }

        public DataTable ObtenerDatosAfectacion()
        {
            string configuracion = Motor.LeerConfiguracion(6052, "S");

            DataSet ds = new DataSet();

            // The using blocks dispose the command and connection even if loading throws; the
            // explicit Dispose and Close at the end are covered by them as well.
            using (IDbConnection dbConnection = Motor.CrearConnection())
            using (IDbCommand dbcmd = Motor.CrearCommand(dbConnection))
            {
                #region Referentes

                dbcmd.CommandText =
                    @"SELECT PARTEAFECTADA FROM INVENFERMEDADLABPARAFECT_TSS";

                // The connection is opened before CargarDatos loads the PARTEAFECTADA table into
                // ds.
                dbConnection.Open();

                IDbDataAdapter dpReferentes = Motor.CrearDataAdapter(dbcmd);
                
                Motor.CargarDatos(ds, dpReferentes
                    , "PARTEAFECTADA");

                #endregion

                dbcmd.Dispose();
                dbConnection.Close();                
            }

            // A DataSet holds its rows in memory, so the table returned here stays readable after
            // the connection has been closed.
            return ds.Tables["PARTEAFECTADA"];
        }

        public string ObtenerZona(string CodCiudad, string CentroCostoT)
        {
            // Filters CENTROTRABAJO_TSS on CentroCostoT, quoted as text, and returns the ZONA
            // column.
            string sql = "select ZONA from CENTROTRABAJO_TSS where CODCENTROTRABAJO = " + Motor.Sql.Cadena(CentroCostoT);
            string zona = Motor.LeerEscalar(sql, "").ToString();
            return zona;
        }

        public string ObtenerActividadEconomica(decimal CodEmpresa)
        {
            // The company code sits in the join condition of the INNER JOIN rather than in a WHERE
            // clause, which gives the same rows. The next method returns the activity code from
            // the same join.
            string sql = "SELECT AE.ACTIVIDAD FROM EMPRESA_TPP EM INNER JOIN ACTIVIDADECONOMICA_TH AE ON AE.CODACTIVIDAD = EM.CODACTIVIDAD  AND EM.CODEMPRESA =" + CodEmpresa.ToString();
            string ActividadEconomica = (string)Motor.LeerEscalar(sql, "");
            return ActividadEconomica;
        }

        public string ObtenerCodActividadEconomica(decimal CodEmpresa)
        {
            string sql = "SELECT AE.CODACTIVIDAD FROM EMPRESA_TPP EM INNER JOIN ACTIVIDADECONOMICA_TH AE ON AE.CODACTIVIDAD = EM.CODACTIVIDAD  AND EM.CODEMPRESA =" + CodEmpresa.ToString();
            string ActividadEconomica = (string)Motor.LeerEscalar(sql, "");
            return ActividadEconomica;
        }

        public string CalculaLongArbolFormato(decimal CodArbolFormato, decimal Nivel)
        {
            // Differs from CalculaLongitudArbolFormato by joining the header table, so a level
            // only counts when its ArbolFormato_TH row also exists.
            string sql = "Select  D.Longitud From ArbolFormato_TH A, ArbolFormatoDet_TH D Where A.CodArbolFormato = D.CodArbolFormato and A.CodArbolFormato =" + CodArbolFormato.ToString() + " and D.Nivel =" + Nivel.ToString();
            string Longitud = Motor.LeerEscalar(sql, "").ToString();
            return Longitud;
        }

        public string CalculaNivelAreaTrabajo(string CodAreaTrabajo)
        {
            string sql = "Select Nivel from AreaTrabajo_TSS where CodAreaTrabajo=" + Motor.Sql.Cadena(CodAreaTrabajo);
            string BARRAS = Motor.LeerEscalar(sql, "").ToString();
            return BARRAS;
        }

        public string CalculaCodArbolFormato(string CodAreaTrabajo, decimal Nivel)
        {
            // Returns the area's format-tree code only when that tree defines a detail row for the
            // given Nivel; otherwise the lookup is empty.
            string sql = "Select A.CodArbolFormato  From ArbolFormato_TH A, AreaTrabajo_TSS AR, ArbolFormatoDet_TH D where AR.CodArbolFormato = A.CodArbolFormato and AR.CodArbolFormato = D.CodArbolFormato  and D.Nivel =" + Nivel.ToString() + " and CodAreaTrabajo=" + Motor.Sql.Cadena(CodAreaTrabajo);
            string BARRAS = Motor.LeerEscalar(sql, "").ToString();
            return BARRAS;
        }

        public string CalculaCodFuenteRiesgoClase(decimal CodFuenteRiesgo)
        {
            string sql = "Select CodFuenteRiesgoClase From FuenteRiesgo_TSS where CodFuenteRiesgo=" + CodFuenteRiesgo.ToString();
            string CodFuenteRiesgoClase = (string)Motor.LeerEscalar(sql, "");
            return CodFuenteRiesgoClase;
        }

        public string CalculaCodGrupoRiesgo(decimal CodFactorRiesgo)
        {
            string sql = "Select CodGrupoRiesgo From FactorRiesgo_TSS where CodFactorRiesgo=" + CodFactorRiesgo.ToString();
            string Longitud = Motor.LeerEscalar(sql, "").ToString();
            return Longitud;
        }

        public string CalculaCodInstrumentoTipoClase(decimal CodInstrumentoClase)
        {
            string sql = "Select CodInstrumentoTipoClase From InstrumentoClase_TSS Where CodInstrumentoClase=" + CodInstrumentoClase.ToString();
            string CodInstrumentoTipoClase = (string)Motor.LeerEscalar(sql, "");
            return CodInstrumentoTipoClase;
        }

        public int ValidaIncapacidadEmpleado(decimal CodEmpleado, string Incapacidad)
        {
            // Starts from the incapacity identified by its number: its diascalendario seeds the
            // total and its secuenciaausencia becomes the link to follow.
            string sql = "select diascalendario from ausencia_tss where numeroincapacidad = " + Motor.Sql.Cadena(Incapacidad) + " AND CodEmpleado=" + CodEmpleado.ToString();
            int dias = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            sql = "select secuenciaausencia from ausencia_tss where numeroincapacidad = " + Motor.Sql.Cadena(Incapacidad) + " AND CodEmpleado=" + CodEmpleado.ToString();
            int secuencia = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            int continuar = 1;
            int dias2;
            // Each pass looks for the record whose ProrrogaSecuencia points at the current
            // sequence, adds its days and moves to that record's own sequence. Example: the
            // initial record has 5 days and sequence 10, the extension pointing at 10 has 3 days
            // and sequence 11, and nothing points at 11, so the result is 8.
            while (continuar == 1)
            {
                sql = "select diascalendario from ausencia_tss where CodEmpleado=" + CodEmpleado.ToString() + " AND ProrrogaSecuencia = " + secuencia.ToString();
                dias2 = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
                // Any result of zero or less ends the walk, so an extension with 0 days stops it
                // as if there were none.
                if (dias2 > 0)
                {
                    dias = dias + dias2;
                    sql = "select secuenciaausencia from ausencia_tss where CodEmpleado=" + CodEmpleado.ToString() + " AND ProrrogaSecuencia = " + secuencia.ToString();
                    secuencia = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
                }
                else
                {
                    continuar = 0;
                }
            }
            return dias;
        }

        public DataTable ValidaIncapacidadEmpleadoTabla(decimal CodEmpleado, string Incapacidad)
        {
            string sql;
            string FechaI;
            string FechaF;
            int dias;
            int dias2;
            int secuencia;
            // The columns are added without a type, so DataTable stores every value as a string,
            // including Dias and Secuencia.
            DataTable dt = new DataTable();
            dt.Columns.Add("FechaIni");
            dt.Columns.Add("FechaFin");
            dt.Columns.Add("Dias");
            dt.Columns.Add("Secuencia");
            dt.Columns.Add("Incapacidad");
            sql = "select diascalendario from ausencia_tss where numeroincapacidad = " + Motor.Sql.Cadena(Incapacidad) + " AND CodEmpleado=" + CodEmpleado.ToString();
            dias = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            sql = "select FECHAINICIO from ausencia_tss where numeroincapacidad = " + Motor.Sql.Cadena(Incapacidad) + " AND CodEmpleado=" + CodEmpleado.ToString();
            // Start and end dates are shown as dd/MM/yyyy. A null scalar becomes DateTime.MinValue
            // before formatting.
            FechaI = Convert.ToDateTime(Motor.LeerEscalar(sql, null)).ToString("dd/MM/yyyy");
            sql = "select FECHAFIN from ausencia_tss where numeroincapacidad = " + Motor.Sql.Cadena(Incapacidad) + " AND CodEmpleado=" + CodEmpleado.ToString();
            FechaF = Convert.ToDateTime(Motor.LeerEscalar(sql, null)).ToString("dd/MM/yyyy");
            sql = "select secuenciaausencia from ausencia_tss where numeroincapacidad = " + Motor.Sql.Cadena(Incapacidad) + " AND CodEmpleado=" + CodEmpleado.ToString();
            secuencia = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
            // The first row describes the original incapacity and is the only row that carries the
            // incapacity number.
            dt.Rows.Add(FechaI, FechaF, dias, secuencia, Incapacidad);
            int continuar = 1;
            // Walks the same chain as ValidaIncapacidadEmpleado, adding one row for each extension
            // found.
            while (continuar == 1)
            {
                sql = "select diascalendario from ausencia_tss where CodEmpleado=" + CodEmpleado.ToString() + " AND ProrrogaSecuencia = " + secuencia.ToString();
                dias2 = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
                if (dias2 > 0)
                {
                    dias = dias + dias2;
                    sql = "select FECHAINICIO from ausencia_tss where CodEmpleado=" + CodEmpleado.ToString() + " AND ProrrogaSecuencia = " + secuencia.ToString();
                    FechaI = Convert.ToDateTime(Motor.LeerEscalar(sql, null)).ToString("dd/MM/yyyy");
                    sql = "select FECHAFIN from ausencia_tss where CodEmpleado=" + CodEmpleado.ToString() + " AND ProrrogaSecuencia = " + secuencia.ToString();
                    FechaF = Convert.ToDateTime(Motor.LeerEscalar(sql, null)).ToString("dd/MM/yyyy");
                    sql = "select secuenciaausencia from ausencia_tss where CodEmpleado=" + CodEmpleado.ToString() + " AND ProrrogaSecuencia = " + secuencia.ToString();
                    secuencia = Convert.ToInt32(Motor.LeerEscalar(sql, 0));
                    // Each extension row shows that extension's own days and its own sequence,
                    // read after secuencia has moved forward; dias keeps the running total.
                    dt.Rows.Add(FechaI, FechaF, dias2, secuencia, "");
                }
                else
                {
                    // The closing row puts the label "Total Días" in the FechaFin column and the
                    // accumulated days in Dias. Example: 5 + 3 gives 8 under two detail rows.
                    dt.Rows.Add("", "Total Días", dias, "", "");
                    continuar = 0;
                }
            }
            return dt;
        }

        public decimal CalculaValorPanoramaInterpretacion(decimal CodPanoramaInterpretacion, string TipoInterpretacion)
        {
            // The scalar is parsed with decimal.Parse under the current culture, so the stored
            // value must be numeric text in that culture's format.
            string sql = "Select ValorInterpretacion From PanoramaInterpretacion_TSS where TipoInterpretacion=" + Motor.Sql.Cadena(TipoInterpretacion) + " and CodPanoramaInterpretacion=" + CodPanoramaInterpretacion.ToString();
            string ValorInterpretacion = Motor.LeerEscalar(sql, "").ToString();
            return decimal.Parse(ValorInterpretacion);
        }

        public decimal CalculaCodPanoramaDet(decimal CodPanorama)
        {
            // Produces the next detail number for a panorama as MAX + 1. Example: if the highest
            // CodPanoramaDet is 7, the result is 8.
            string sql = "Select max (CodPanoramaDet) From PanoramaDet_TSS Where CodPanorama=" + CodPanorama.ToString();
            string CodPanoramaDet = Motor.LeerEscalar(sql, "").ToString();
            // An empty read is treated as "no details yet", so the first detail gets 1.
            if (CodPanoramaDet == "")
                return 1;
            else
                return decimal.Parse(CodPanoramaDet) + 1;
        }

        public string CalculaPanoramaDet(decimal CodPanorama, string CodAreaTrabajo, decimal CodFuenteRiesgo, decimal CodFactorRiesgo)
        {
            // Finds the detail that already combines this panorama, area, source and factor; an
            // empty result means that combination has no detail row.
            string sql = "Select CodPanoramaDet From PanoramaDet_TSS  Where CodPanorama=" + CodPanorama.ToString() + " and CodAreaTrabajo=" + Motor.Sql.Cadena(CodAreaTrabajo) + " and CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " and CodFactorRiesgo=" + CodFactorRiesgo.ToString();
            string CodPanoramaDet = Motor.LeerEscalar(sql, "").ToString();

            return CodPanoramaDet;
        }

        public string BuscarVinculacionDetActual(decimal NumVinculacion)
        {
            // Looks only at the TipoReg = 2 detail of the vinculación, with "0" as the fallback
            // passed in.
            string sql = "Select V.VinculacionDet from VinculacionDet_TPP V  Where  V.NumVinculacion = " + NumVinculacion.ToString() + " and TipoReg = 2";
            string CodVinculacionDet = Motor.LeerEscalar(sql, "0").ToString();
            return CodVinculacionDet;
        }

        public decimal ObtenerNumVinculacion(decimal codEmpleado)
        {
            string sql = "SELECT numvinculacion FROM Vinculacion_TPP WHERE  codempleado = " + codEmpleado.ToString();
            return Convert.ToDecimal(Motor.LeerEscalar(sql, 0).ToString());
        }

        public string ObtenerDatoEmpresa(decimal CodEmpresa, string Campo)
        {
            // Campo is placed into the SELECT list as a column name, and the result is cast to
            // string, so it must name a textual column of EMPRESA_TPP.
            string sql = "SELECT " + Campo + " FROM EMPRESA_TPP WHERE CODEMPRESA=" + CodEmpresa.ToString();
            string ActividadEconomica = (string)Motor.LeerEscalar(sql, "");
            return ActividadEconomica;
        }

        public string ObtieneZonaXCentroTrabajo(string codZona, decimal codCentroTrabajo)
        {
            string sql = @"SELECT zona FROM ZonaXCentroTrabajo_VISO WHERE codzona = " 
                + Motor.Sql.Cadena(codZona);

            // decimal.MinusOne leaves out the work-centre filter, so only the zone code narrows
            // the view.
            if (!codCentroTrabajo.Equals(decimal.MinusOne))
                sql += " AND codCentroTrabajo = " + codCentroTrabajo.ToString();

            string zonaxcentrotrabajo = (string)Motor.LeerEscalar(sql, string.Empty);
            return zonaxcentrotrabajo;
        }

        public string ObtenerDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, string condicionAdicional = "")
        {
            // Assembles "SELECT desc FROM table WHERE code = value" from its parts. valor is
            // inserted exactly as given, so text values must arrive already quoted. Example:
            // ("Ciudad_TH", "CodCiudad", "5", "Ciudad") gives SELECT Ciudad FROM Ciudad_TH WHERE
            // CodCiudad = 5.
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} = {3}", campoDescripcion, tabla, campoCodigo, valor);

            // The extra condition is appended with AND as raw SQL; null or empty adds nothing.
            if (!string.IsNullOrEmpty(condicionAdicional))
                sql += " AND " + condicionAdicional;

            string descripcion = Motor.LeerEscalar(sql, string.Empty).ToString();
            return descripcion;
        }

        public int ObtenerOpcionesDatoDigital(decimal codDatoDigital)
        {
            // The decimal is concatenated through its implicit ToString, which follows the current
            // culture like the other numeric codes here.
            string sql = "SELECT opciones FROM DatoDigital_TPP WHERE codDatoDigital = " + codDatoDigital;

            return Convert.ToInt32(Motor.LeerEscalar(sql, 0).ToString());
        }

        public decimal ObtenerMedidaDeTiempo(string MedidaTiempo)
        {
            // The two remaining lookups map a description back to its numeric code, each quoted
            // through Motor.Sql.Cadena.
            string sql = "select CODMEDIDATIEMPO from MEDIDATIEMPO_TH WHERE MEDIDATIEMPO = " + Motor.Sql.Cadena(MedidaTiempo);
            return Convert.ToDecimal(Motor.LeerEscalar(sql, 0).ToString());
        }

        public decimal ObtenerNivelRiesgo(string NivelRiesgo)
        {
            string sql = "select CODNIVELRIESGO from NIVELRIESGO_TSO WHERE NIVELRIESGO =" + Motor.Sql.Cadena(NivelRiesgo);
            return Convert.ToDecimal(Motor.LeerEscalar(sql, 0).ToString());
        }
    }
}
