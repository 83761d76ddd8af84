/*
 * Validates and saves dependencies, the nodes of an organisational tree that belongs to a
 * structure. Validation checks the model fields and the administrative act fields, which become
 * mandatory only when the module is configured that way. It then checks tree rules: the level
 * comes from the parent, the code length comes from the tree format for that level, and the
 * parent-plus-child key must be unique. Configuration flags 15, 17 and 18 also switch on DANE code
 * rules. Insert and update store the parent code concatenated with the child code and send empty
 * optional fields as DBNull. Session values tie an insert to a pending integration transaction.
 */
using System;
using System.Data.Common;
using System.Web;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

using EOModelo = EvbeLio.EO.Modelo;
using EODato = EvbeLio.EO.BD;
using UtilHGBD = EVROLIN.HG.BD.UtilHGBD;

using EvbeLio.EO.Proceso;

namespace EOProceso
{   
    public class DependenciaPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// These keys are passed to UtilHGBD.EsObligatorio. The first decides whether
        /// ValidarCodAlterno requires an alternate code, and the second whether the act number,
        /// date and code are required.
        /// </summary>
        public const string sObligatorioCodAlterno = "EOCodAlterno";// Requiere de alimentar en la  ModuloActoAdmTipo para el modulo de Dependecias = 1
        public const string sCodObligatorioActoAdm = "EODependencia"; // Requiere de alimentar en la  ModuloActoAdmTipo para el modulo de Dependecias = 1

        public DependenciaPrc(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
        }
        /// <summary>
        /// Valida los datos del Modelo
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sModo"></param>
        private void ValidarDatosDependencia(EvbeLio.EO.Modelo.Dependencia model, String sModo)
        {
			// FECHAINI must have a value, because .Value throws InvalidOperationException when it
			// is null, before any message below is reached.
			DateTime? FechaIni = model.FECHAINI.Value;
			String sFecharFin = model.FECHAFIN.HasValue ? model.FECHAFIN.Value.ToShortDateString() : "";
			String sActoFecha = model.ACTOADMINISTRATIVOFECHA.HasValue ? model.ACTOADMINISTRATIVOFECHA.Value.ToShortDateString() : "";

			UtilHGBD baseHG = new UtilHGBD(Motor);
			bool EsObligatorioActoAdministrativo = baseHG.EsObligatorio(sCodObligatorioActoAdm);

			// Only an exact empty string is rejected here, so null or blank codes and descriptions
			// pass this check.
			if (model.CODDEPENDENCIA == "") throw new System.ApplicationException("Debe digitar un codigo Valido");
			if (model.DEPENDENCIA == "") throw new System.ApplicationException("Debe digitar una Descripcion para la dependencia");
			if (model.FECHAINI.ToString() == "") throw new System.ApplicationException("Debe digitar una Fecha Inicial Valida");
			if (!EVROLIN.HG.Comun.Validar.EsFecha(FechaIni.Value.ToShortDateString())) throw new System.ApplicationException("Debe digitar una Fecha Inicial Valida");
			// A nullable date with no value prints as "", so the end date is checked only when one
			// was given.
			if (model.FECHAFIN.ToString() != "") if (!EVROLIN.HG.Comun.Validar.EsFecha(sFecharFin)) throw new System.ApplicationException("Debe digitar una Final Inicial Valida");
			if (EVROLIN.HG.Comun.Validar.EsFecha(sFecharFin))
			{
				// Both dates pass through their short date text, so the time part is dropped. For
				// example, a start at 14:00 and an end at 09:00 on the same day compare as equal
				// and pass.
				if (DateTime.Parse(sFecharFin) < DateTime.Parse(FechaIni.Value.ToShortDateString()))
					throw new System.ApplicationException("La Fecha Final no puede ser menor a la Fecha Inicial");
			}
			// Each act check runs only when the module marks the act as mandatory. Otherwise empty
			// act fields are allowed and are stored later as DBNull.
			if (EsObligatorioActoAdministrativo && model.CODACTOADMINISTRATIVO.ToString() == "")
				throw new System.ApplicationException("El acto administrativo no es valido");
			if (EsObligatorioActoAdministrativo && sActoFecha == "")
				throw new System.ApplicationException("Fecha Acto Administrativo no es valida");
			if (EsObligatorioActoAdministrativo && model.ACTOADMINISTRATIVONUMERO == "")
				throw new System.ApplicationException("Numero Acto Administrativo no es valido");


			// CODDEPENDENCIATIPO must parse as a decimal, or a FormatException is thrown before
			// the tree checks run.
			ValidarCodAlterno(decimal.Parse(model.CODDEPENDENCIATIPO), model.CODALTERNO);

            using (EvbeLio.EO.BD.ClasesGeneralesBD ClasesGeneralesDAT = new EvbeLio.EO.BD.ClasesGeneralesBD(Motor))
            {
                using (EvbeLio.EO.BD.DependenciaBD DependenciaBD = new EvbeLio.EO.BD.DependenciaBD(Motor))
                {
                    // Verifica que los codigo no se repitan. 
                    if (model.NIVEL != 1)
                    {
                        // Level 1 nodes skip all parent checks. Any other node needs a parent
                        // whose level can be found.
                        if (model.NIVEL != 1 && ClasesGeneralesDAT.CalculaNivelDependencia(model.CODPADRE) == "")
                            throw new System.ApplicationException("No se encuentran datos de dependencia padre");

                        // The new node sits one level below its parent, so a parent at level 2
                        // gives 3. That level selects the format code and the digit count used
                        // below.
                        decimal Prmnivel = decimal.Parse(ClasesGeneralesDAT.CalculaNivelDependencia(model.CODPADRE)) + 1;

                        if (ClasesGeneralesDAT.CalculaCodArbolFormato(model.CODPADRE, Prmnivel) == "")
                            throw new System.ApplicationException("No se encuentran datos de árbol formato de estructura");

                        decimal iCodFormato = decimal.Parse(ClasesGeneralesDAT.CalculaCodArbolFormato(model.CODPADRE, Prmnivel));
                        decimal iNumDigitos = decimal.Parse(ClasesGeneralesDAT.CalculaLongArbolFormato(iCodFormato, Prmnivel));

                        // The length rule applies only on insert. If the format for the level
                        // allows 2 digits, a code "5" fails with "La Longitud debe ser 2".
                        if (sModo == "I" && iNumDigitos != model.CODDEPENDENCIA.Length)
                            throw new System.ApplicationException("Código Dependencia no válido. La Longitud debe ser " + iNumDigitos.ToString());

                        // Uniqueness is checked on the full key, for example parent "01" plus code
                        // "03" gives "0103". This is the same key that Insertar stores.
                        if (sModo == "I" && DependenciaBD.ValidaDependencia(model.CODPADRE + model.CODDEPENDENCIA) == false)
                            throw new System.ApplicationException("El Código Dependencia ya esta asignado");
                    }

                    // 06-sep-2016 Parametrizacion de planta no se valida el Codigo Alterno
                    if (Motor.LeerConfiguracionPrincipal(18, "N") != "N" && !model.CODDEPENDENCIATIPO.Equals(Motor.LeerConfiguracionPrincipal(18, "N")))
                    {

                        // Configuration 18 holds a dependency type that is exempt. For any other
                        // type, when configuration 17 is "S" in any case, the alternate code must
                        // not already exist in the structure.
                        if (String.Compare(Motor.LeerConfiguracionPrincipal(17, "N"), "S", true) == 0) // Verifica que los codigo alterno dane no se repitan.
                            if (DependenciaBD.VerificaExisteCodigoAlterno(model.CODESTRUCTURA, model.CODDEPENDENCIA, model.CODALTERNO))
                                throw new System.ApplicationException("El codigo DANE ya se encuentra registrado en esta Estructura");
                    }

                    // When configuration 15 is on, a type listed as CodEntrada under alias
                    // VALDEPLONG must have an alternate code. Its length must equal that type's
                    // CodSalida, so CodSalida "12" requires exactly 12 characters.
                    if (Motor.LeerConfiguracionPrincipal(15, "N") != "N")
                    {
                        // Verifica que el codigo dane haya sido ingresado y que tenga la longitud correcta.
                        if (model.CODDEPENDENCIATIPO.Equals(DependenciaBD.BuscarEnAlias("VALDEPLONG", model.CODDEPENDENCIATIPO, "", "CodEntrada")))
                        {
                            if (model.CODALTERNO.Equals(""))
                                throw new System.ApplicationException("El Codigo DANE es obligatorio para esta dependencia");
                            if (model.CODALTERNO.Length != int.Parse(DependenciaBD.BuscarEnAlias("VALDEPLONG", model.CODDEPENDENCIATIPO, "", "CodSalida")))
                                throw new System.ApplicationException("La Longitud del codigo DANE ingresado debe ser " + int.Parse(DependenciaBD.BuscarEnAlias("VALDEPLONG", model.CODDEPENDENCIATIPO, "", "CodSalida")).ToString());
                        }
                    }
                }
            }

		}
        /// <summary>
        /// Inserta la dependencia para la estructura.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="sModo"></param>
        public void InsertarDependencia(EvbeLio.EO.Modelo.Dependencia model, String sModo)
        {
            // All validation runs before anything is computed or written, so any rule failure
            // leaves the database untouched.
            ValidarDatosDependencia(model, sModo);
            
            // When configuration 1232 is "S", the update branches guarded by this flag below are
            // skipped entirely.
            bool sedesBloquearValidaciones = (Motor.LeerConfiguracion(1232, "N")).Equals("S");

            DateTime? FechaIni = model.FECHAINI.Value;
            String sFecharFin = model.FECHAFIN.HasValue ? model.FECHAFIN.Value.ToShortDateString() : "";
            String sActoFecha = model.ACTOADMINISTRATIVOFECHA.HasValue ? model.ACTOADMINISTRATIVOFECHA.Value.ToShortDateString() : "";
            object Fecha_Final = DBNull.Value;
            object Acto_Fecha = DBNull.Value;
            object Acto_Codigo = DBNull.Value;
            object Acto_Num = DBNull.Value;
            object Observacion = DBNull.Value;
			object CodAlterno = DBNull.Value;
			decimal Prmnivel;

            //Calculo
            using (EvbeLio.EO.BD.ClasesGeneralesBD ClasesGeneralesDAT = new EvbeLio.EO.BD.ClasesGeneralesBD(Motor))
            {
                // The level is recomputed the same way as in validation, as parent level plus one,
                // because Insertar and Actualizar both store it.
                Prmnivel = decimal.Parse(ClasesGeneralesDAT.CalculaNivelDependencia(model.CODPADRE)) + decimal.One;
            }

            if (EVROLIN.HG.Comun.Validar.EsFecha(sFecharFin)) Fecha_Final = EVROLIN.HG.Comun.Fecha.ParseFecha(sFecharFin);
            if (EVROLIN.HG.Comun.Validar.EsFecha(sActoFecha)) Acto_Fecha = EVROLIN.HG.Comun.Fecha.ParseFecha(sActoFecha);
            // Unlike the other optional fields, the act code is converted to decimal here, so it
            // must be numeric whenever it is not empty.
            if (model.CODACTOADMINISTRATIVO.ToString() != "") Acto_Codigo = decimal.Parse(model.CODACTOADMINISTRATIVO.ToString());
            if (!string.IsNullOrWhiteSpace(model.ACTOADMINISTRATIVONUMERO)) Acto_Num = model.ACTOADMINISTRATIVONUMERO;
            if (!string.IsNullOrWhiteSpace(model.OBS)) Observacion = model.OBS;
			// Each optional value stays DBNull.Value unless the model supplies it, so missing data
			// is stored as a database null and not as an empty string.
			if (!string.IsNullOrWhiteSpace(model.CODALTERNO)) CodAlterno = model.CODALTERNO;

            // En la tabla dependencia se tiene el codigo de maximo nivel que tiene dimensiones para la estructura
            using (EvbeLio.EO.BD.DependenciaBD DependenciaBD = new EvbeLio.EO.BD.DependenciaBD(Motor))
            {
                if (sModo == "I")
                {
                    // The stored code is CODPADRE + CODDEPENDENCIA, boolean flags are stored as
                    // "S"/"N", and the start date is cut to its date part.
                    DependenciaBD.Insertar(model.CODPADRE + model.CODDEPENDENCIA, model.DEPENDENCIA, model.CODPADRE,
                        Prmnivel, model.EsGrupoBool ? "S" : "N", model.CODESTRUCTURA, Convert.ToDecimal(model.CODDEPENDENCIATIPO),
                        model.EsActivaBool ? "S" : "N", Convert.ToDateTime(FechaIni.Value.ToShortDateString()), Fecha_Final,
						Observacion, Acto_Codigo, Acto_Fecha, Acto_Num, CodAlterno, DBNull.Value);

                    // After an insert made under a pending integration, where the session flag is
                    // "G", the transaction in CodTransaccion is marked "P". The flag is then set
                    // to "N", so later inserts in the same session do not mark it again.
                    if (HttpContext.Current.Session["IntegracionDUE"] != null)
                    {
                        if (HttpContext.Current.Session["IntegracionDUE"].ToString() == "G")
                        {
                            using (IntegracionDUEPrc IntegracionDUE = new IntegracionDUEPrc(Motor))
                            {
                                IntegracionDUE.Actualizar(decimal.Parse(HttpContext.Current.Session["CodTransaccion"].ToString()), "P");
                                HttpContext.Current.Session["IntegracionDUE"] = "N";
                            }
                        }
                    }
                }
                else if (sModo == "U")
                {
                    // activa reflects the stored ACTIVA text, while EsActivaBool reflects the
                    // requested state, so activa == EsActivaBool means the active flag is
                    // unchanged.
                    bool activa = model.ACTIVA == "S";
                    bool yaActiva = DependenciaBD.ValidaVinculacionDependenciasActivas(model.CODDEPENDENCIA) || activa == model.EsActivaBool;
                    // With no parent code, this block only rejects. It throws when active linked
                    // records exist or the flag is unchanged, and otherwise writes nothing here.
                    if (String.IsNullOrEmpty(model.CODPADRE))
                    {
                        if (DependenciaBD.ValidaVinculacionDependenciasActivas(model.CODDEPENDENCIA) || activa == model.EsActivaBool)
                            throw new System.ApplicationException("No se puede realizar esta acción, existen registros relacionados");
                    }
                    else
                    {
                        // A node with a parent is updated when it has no active linked records or
                        // its active flag is unchanged. Otherwise the change is refused.
                        if (!DependenciaBD.ValidaVinculacionDependenciasActivas(model.CODDEPENDENCIA) || activa == model.EsActivaBool)
                            DependenciaBD.Actualizar(model.CODDEPENDENCIA, model.DEPENDENCIA, model.CODPADRE,
                                        Prmnivel, model.EsGrupoBool ? "S" : "N", model.CODESTRUCTURA, Convert.ToDecimal(model.CODDEPENDENCIATIPO),
                                        model.EsActivaBool ? "S" : "N", Convert.ToDateTime(FechaIni.Value.ToShortDateString()), Fecha_Final, 
										Observacion, Acto_Codigo, Acto_Fecha, Acto_Num, CodAlterno);
                        else
                            throw new System.ApplicationException("No se puede realizar esta acción, existen registros relacionados");
                    }

                    // With configuration 5010 "S" and an integration flag in session other than
                    // "U", the same update-or-refuse rule runs again unless flag 1232 blocks it.
                    if ((Motor.LeerConfiguracion(5010, "N")) == "S" && HttpContext.Current.Session["IntegracionDUE"] != null)
                    {
                        if (HttpContext.Current.Session["IntegracionDUE"].ToString() != "U")
                        {
                            if (!sedesBloquearValidaciones)
                            {
                                if (!DependenciaBD.ValidaVinculacionDependenciasActivas(model.CODDEPENDENCIA) || activa == model.EsActivaBool)
                                    DependenciaBD.Actualizar(model.CODDEPENDENCIA, model.DEPENDENCIA, model.CODPADRE,
                                                Prmnivel, model.EsGrupoBool ? "S" : "N", model.CODESTRUCTURA, Convert.ToDecimal(model.CODDEPENDENCIATIPO),
                                                model.EsActivaBool ? "S" : "N", Convert.ToDateTime(FechaIni.Value.ToShortDateString()), Fecha_Final, 
												Observacion, Acto_Codigo, Acto_Fecha, Acto_Num, CodAlterno);
                                else
                                    throw new System.ApplicationException("No se puede realizar esta acción, existen registros relacionados");
                            }
                        }
                    }
                    else
                    {
                        // This branch is reached when 5010 is not "S" or the session has no
                        // integration flag. It applies the same rule under the same 1232 guard.
                        if (!sedesBloquearValidaciones)
                        {
                            if (!DependenciaBD.ValidaVinculacionDependenciasActivas(model.CODDEPENDENCIA) || activa == model.EsActivaBool)
                                DependenciaBD.Actualizar(model.CODDEPENDENCIA, model.DEPENDENCIA, model.CODPADRE,
                                        Prmnivel, model.EsGrupoBool ? "S" : "N", model.CODESTRUCTURA, Convert.ToDecimal(model.CODDEPENDENCIATIPO),
                                        model.EsActivaBool ? "S" : "N", Convert.ToDateTime(FechaIni.Value.ToShortDateString()), Fecha_Final, 
										Observacion, Acto_Codigo, Acto_Fecha, Acto_Num, CodAlterno);
                            else
                                throw new System.ApplicationException("No se puede realizar esta acción, existen registros relacionados");
                        }
                    }
                }
                else throw new System.ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
            }
        }
        /// <summary>
        /// Eliminar todos los registros relacionados con la dependencia principal seleccionada
        /// Elimina Estructura,Dependencia
        /// </summary>
        public void EliminarDependencia(String sCodEstructura, decimal dNivel)
        {
            // Si es la primera dependencia borra además la estructura.
            using (EvbeLio.EO.BD.DependenciaBD DependenciaDAT = new EvbeLio.EO.BD.DependenciaBD(Motor))
            {
                // Dependencies are deleted by structure code. When the level is 1, the structure
                // record is deleted as well, after its dependencies.
                DependenciaDAT.Borrar(sCodEstructura);

                if (dNivel == 1)
                {
                    EvbeLio.EO.BD.EstructuraBD EstructuraDAT = new EvbeLio.EO.BD.EstructuraBD(Motor);
                    EstructuraDAT.Borrar(sCodEstructura);
                }
            }
        }

        //codigo alterno unico cuando es sede 
		private void ValidarCodAlterno(decimal CodDependenciaTipo, string sCodAlterno)
		{
			UtilHGBD baseHG = new UtilHGBD(Motor);


			using (EODato.DependenciaBD dependenciaBD = new EODato.DependenciaBD(Motor))
			{
				// The alternate code is required only for types that the data layer classes as
				// establishment or sede, and only when EOCodAlterno is mandatory. Only an empty
				// string triggers the error.
				if (dependenciaBD.EsEstablecimientooSede(CodDependenciaTipo))
				{
					if (baseHG.EsObligatorio(sObligatorioCodAlterno) && sCodAlterno == "")
						throw new ApplicationException("Se requiere " + sCodAlterno);
				}
			}
            
        }
    }
}
