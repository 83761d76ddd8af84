/*
 * Manages pensioner payment schedules (cronogramas). It loads filter lists for the screens,
 * assigns or removes single pensioners directly through the Pensionado CronogramaBD, and queues
 * bank, embargo and cooperative assignments plus schedule execution as background jobs. Each job
 * is a ProcesoFM holding positional parameters and a class name. It is serialized with Newtonsoft
 * into PARAMXML of a Proceso_MH whose PROCESO text is a readable label, then inserted through
 * ProcesoPrc.InsertarPFM. Every method but EjecutarCronograma returns InsertarPFM's decimal
 * result. Selected rows arrive as dash-separated strings whose field order the code relies on.
 */
using FendaNo.BD;
using FendaNo.BD.Pensionado;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.Pensionado;
using FendaNo.Proceso.AH;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace FendaNo.Proceso.Pensionado
{
    public class CronogramaPrc : BasePrc
    {
        /// <summary>
        /// Pensionado-side data access. Filters that must turn a cronograma text code into its
        /// number use the FM CronogramaBD instead.
        /// </summary>
        private readonly CronogramaBD _cronogramaBD;

        public CronogramaPrc(Motor motor) : base(motor)
        {
            _cronogramaBD = new CronogramaBD(motor);
        }

        /// <summary>
        /// Fills only the bank list, with no filter check, unlike CargarFiltro.
        /// </summary>
        public async System.Threading.Tasks.Task CargarFiltroInicial(CronogramaFiltro_M modelo)
        {
            modelo.BancoLista = await _cronogramaBD.SeleccionarBancoLista();
        }

        /// <summary>
        /// BancoLista is loaded before validation, so a model that fails the check still comes back
        /// with its bank list filled.
        /// </summary>
        public async System.Threading.Tasks.Task CargarFiltro(CronogramaFiltro_M modelo)
        {
            modelo.BancoLista = await _cronogramaBD.SeleccionarBancoLista();

            // At least one of the cronograma code and the nómina code must be non-blank.
            // Whitespace-only values count as blank.
            if (string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro) &&
                string.IsNullOrWhiteSpace(modelo.CodNomina))
                throw new ApplicationException("Es necesario que filtre un cronograma o una nomina");

            modelo.FiltroLista = await _cronogramaBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// Each selected string must be "numVinculacion-codNomina-codProceso-estado". For example,
        /// "1520-NOM01-3-CON_DICTAMEN" gives vinculación 1520, nómina NOM01 and proceso 3. A nómina
        /// code containing a dash yields more than four fields and throws. Items are written one at
        /// a time with no rollback, so an exception on a later item leaves earlier items already
        /// assigned.
        /// </summary>
        public async System.Threading.Tasks.Task AsignarCronogramaEmpleado(string codCronogramaTexto, IEnumerable<string> listaSeleccionados)
        {
            int cantidadCamposValida = 4;
            foreach (var item in listaSeleccionados)
            {
                string[] campos = item.Split('-');
                if (campos.Length != cantidadCamposValida)
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");
                // Rows in any other state are skipped without error. Both CON_DICTAMEN and
                // EN_CRONOGRAMA rows are assigned to codCronogramaTexto, so rows already in a
                // schedule can be moved.
                if (campos[3] != EnumEstadoEnCronograma.CON_DICTAMEN.ToString()
                    && campos[3] != EnumEstadoEnCronograma.EN_CRONOGRAMA.ToString())
                    continue;

                // Convert.ToDecimal throws FormatException if the first or third field is not
                // numeric.
                CronogramaItemSeleccionado_M cronogramaItemSeleccionado = new CronogramaItemSeleccionado_M
                {
                    NumVinculacion = Convert.ToDecimal(campos[0]),
                    CodNomina = campos[1],
                    CodProceso = Convert.ToDecimal(campos[2])
                };

                await _cronogramaBD.AsignarCronogramaAPensionado(cronogramaItemSeleccionado, codCronogramaTexto);
            }
        }

        /// <summary>
        /// Validates everything before queuing anything. codNominaProceso must be
        /// "codNomina-codProceso" with a numeric second part, such as "NOM01-3", and every bank
        /// code must pass Util.ValidarNumero. One bad bank code throws, and no job is created.
        /// </summary>
        public async System.Threading.Tasks.Task<decimal> AsignarCronogramaBanco(string codCronogramaTexto, string codNominaProceso, IEnumerable<string> listaSeleccionados)
        {
            string[] parametroNomina = codNominaProceso.Split('-');
            string codNomina = parametroNomina[0];
            // Length <= 1 catches a value with no dash. codNomina is taken before this check but
            // used only after it.
            if (parametroNomina.Length <= 1
                || !Util.ValidarNumero(parametroNomina[1]))
                throw new ApplicationException("La nomina seleccionada no es válida");
            decimal codProceso = Convert.ToDecimal(parametroNomina[1]);
            // Banks are stored as decimals, so codes are normalized: "007" becomes 7.
            List<decimal> bancoLista = new List<decimal>();
            foreach (var item in listaSeleccionados)
            {
                if (!Util.ValidarNumero(item))
                    throw new ApplicationException("El código de banco no es válido. Valor: " + item);
                bancoLista.Add(Convert.ToDecimal(item));
            }
            // Parameters are numbered 0 to 3 in the order added: cronograma, nómina, proceso,
            // banks.
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 0,
                Tipo = "C",
                Valor = codCronogramaTexto
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 1,
                Tipo = "C",
                Valor = codNomina
            });
            // codProceso is the only "N" parameter. The "#0" format writes it with no decimals, so
            // 3m becomes "3".
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 2,
                Tipo = "N",
                Valor = codProceso.ToString("#0")
            });
            // Banks are joined with commas, so codes "007" and "12" become "7,12". An empty
            // selection passes an empty string.
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 3,
                Tipo = "C",
                Valor = string.Join(",", bancoLista)
            });
            ProcesoFM procesoFM = new ProcesoFM()
            {
                Parametros = parametros,
                Clase = "AsignacionPagoPensionadoPrc" // job class of 010 EvbeLio.FM.Proceso (net48), run by name
            };

            // The label uses the raw codNominaProceso and the normalized banks, such as
            // "AsignacionPagoPensionado(CR01,NOM01-3,7,12)". With no banks selected it ends in
            // ",)".
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"AsignacionPagoPensionado({codCronogramaTexto},{codNominaProceso},{string.Join(",", bancoLista)})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            ProcesoPrc procesoPrc = new ProcesoPrc(Motor);
            return await procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Uses the same four-field format as AsignarCronogramaEmpleado, but only EN_CRONOGRAMA
        /// rows are removed. Rows in other states are skipped.
        /// </summary>
        public async System.Threading.Tasks.Task RemoverCronogramaEmpleado(IEnumerable<string> listaSeleccionados)
        {
            int cantidadCamposValida = 4;
            foreach (var item in listaSeleccionados)
            {
                string[] campos = item.Split('-');
                if (campos.Length != cantidadCamposValida)
                    throw new ApplicationException("El registro seleccionado no contiene la información necesaria para procesarlo");
                if (campos[3] != EnumEstadoEnCronograma.EN_CRONOGRAMA.ToString())
                    continue;

                CronogramaItemSeleccionado_M cronogramaItemSeleccionado = new CronogramaItemSeleccionado_M
                {
                    NumVinculacion = Convert.ToDecimal(campos[0]),
                    CodNomina = campos[1],
                    CodProceso = Convert.ToDecimal(campos[2])
                };

                await _cronogramaBD.RemoverCronogramaAPensionado(cronogramaItemSeleccionado);
            }
        }

        /// <summary>
        /// Uses the same nómina and bank checks as AsignarCronogramaBanco but takes no cronograma,
        /// so the parameters shift: nómina at 0, proceso at 1 and banks at 2.
        /// </summary>
        public async System.Threading.Tasks.Task<decimal> RemoverCronogramaBanco(string codNominaProceso, IEnumerable<string> listaSeleccionados)
        {
            string[] parametroNomina = codNominaProceso.Split('-');
            string codNomina = parametroNomina[0];
            if (parametroNomina.Length <= 1
                || !Util.ValidarNumero(parametroNomina[1]))
                throw new ApplicationException("La nomina seleccionada no es válida");
            decimal codProceso = Convert.ToDecimal(parametroNomina[1]);
            List<decimal> bancoLista = new List<decimal>();
            foreach (var item in listaSeleccionados)
            {
                if (!Util.ValidarNumero(item))
                    throw new ApplicationException("El código de banco no es válido. Valor: " + item);
                bancoLista.Add(Convert.ToDecimal(item));
            }

            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 0,
                Tipo = "C",
                Valor = codNomina
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 1,
                Tipo = "N",
                Valor = codProceso.ToString("#0")
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 2,
                Tipo = "C",
                Valor = string.Join(",", bancoLista)
            });
            ProcesoFM procesoFM = new ProcesoFM()
            {
                Parametros = parametros,
                Clase = "RemoverPagoPensionadoPrc" // job class of 010 EvbeLio.FM.Proceso (net48), run by name
            };

            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"RemoverPagoPensionado({codNominaProceso},{string.Join(",", bancoLista)})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            ProcesoPrc procesoPrc = new ProcesoPrc(Motor);
            return await procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// The cronograma code is not validated. InsertarPFM's decimal result is discarded, so this
        /// method gives callers no value back.
        /// </summary>
        public async System.Threading.Tasks.Task EjecutarCronograma(string codCronogramaTexto)
        {
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 0,
                Tipo = "C",
                Valor = codCronogramaTexto
            });
            ProcesoFM procesoFM = new ProcesoFM()
            {
                Parametros = parametros,
                Clase = "PagoPensionadoPrc" // job class of 010 EvbeLio.FM.Proceso (net48), run by name
            };

            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"PagoPensionado({codCronogramaTexto})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            ProcesoPrc procesoPrc = new ProcesoPrc(Motor);
            await procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// At least one filter is required. A cronograma text code is turned into its numeric
        /// CODCRONOGRAMA through the FM CronogramaBD. If no row matches, null is passed on, the
        /// same as when no cronograma was given.
        /// </summary>
        public async System.Threading.Tasks.Task CargarFiltroEmbargo(CronogramaFiltroEmbargo_M modelo)
        {
            if (string.IsNullOrWhiteSpace(modelo.CodNomina)
                && string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro))
                throw new ApplicationException("Debe seleccionar un código de nómina o un cronograma para realizar la consulta");
            decimal? codCronograma = null;
            if (!string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro))
            {
                FendaNo.BD.FM.CronogramaBD cronogramaBD = new FendaNo.BD.FM.CronogramaBD(Motor);
                codCronograma = cronogramaBD.Seleccionar(modelo.CodCronogramaFiltro)?.CODCRONOGRAMA;
            }
            modelo.FiltroLista = await _cronogramaBD.CargarFiltroEmbargo(modelo.CodNomina, codCronograma);
        }

        /// <summary>
        /// Unlike the filter, both codes are required. Any non-blank Asignar gives action "A",
        /// otherwise "R": Asignar "on" gives "A", and null or "" gives "R". The cronograma is
        /// passed as its text code, not as the number resolved in CargarFiltroEmbargo.
        /// </summary>
        public async System.Threading.Tasks.Task<decimal> AsignarReversarPagoEmbargo(CronogramaFiltroEmbargo_M modelo)
        {
            if (string.IsNullOrWhiteSpace(modelo.CodNomina))
                throw new ApplicationException("Debe seleccionar un código de nómina");
            if (string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro))
                throw new ApplicationException("Debe seleccionar un cronograma");

            string accion = !string.IsNullOrWhiteSpace(modelo.Asignar) ? "A" : "R";
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 0,
                Tipo = "C",
                Valor = modelo.CodCronogramaFiltro
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 1,
                Tipo = "C",
                Valor = modelo.CodNomina
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 2,
                Tipo = "C",
                Valor = accion
            });
            ProcesoFM procesoFM = new ProcesoFM()
            {
                Parametros = parametros,
                Clase = "AsignacionPagoPensionadoEmbargoPrc" // job class of 010 EvbeLio.FM.Proceso (net48), run by name
            };

            // These labels put a space after each comma, unlike the bank jobs, for example
            // "AsignarReversarPagoEmbargo(CR01, NOM01, A)".
            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"AsignarReversarPagoEmbargo({modelo.CodCronogramaFiltro}, {modelo.CodNomina}, {accion})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            ProcesoPrc procesoPrc = new ProcesoPrc(Motor);
            return await procesoPrc.InsertarPFM(proceso);
        }

        /// <summary>
        /// Follows the same filter rules and cronograma lookup as CargarFiltroEmbargo, then fills
        /// the cooperative list.
        /// </summary>
        public async System.Threading.Tasks.Task CargarFiltroCooperativa(CronogramaFiltroCooperativa_M modelo)
        {
            if (string.IsNullOrWhiteSpace(modelo.CodNomina)
                && string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro))
                throw new ApplicationException("Debe seleccionar un código de nómina o un cronograma para realizar la consulta");
            decimal? codCronograma = null;
            if (!string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro))
            {
                FendaNo.BD.FM.CronogramaBD cronogramaBD = new FendaNo.BD.FM.CronogramaBD(Motor);
                codCronograma = cronogramaBD.Seleccionar(modelo.CodCronogramaFiltro)?.CODCRONOGRAMA;
            }
            modelo.FiltroLista = await _cronogramaBD.CargarFiltroCooperativa(modelo.CodNomina, codCronograma);
        }

        /// <summary>
        /// Mirrors AsignarReversarPagoEmbargo, with the same required codes, the same three "C"
        /// parameters and the same A/R rule. Only the job class and label differ.
        /// </summary>
        public async System.Threading.Tasks.Task<decimal> AsignarReversarPagoCooperativa(CronogramaFiltroCooperativa_M modelo)
        {
            if (string.IsNullOrWhiteSpace(modelo.CodNomina))
                throw new ApplicationException("Debe seleccionar un código de nómina");
            if (string.IsNullOrWhiteSpace(modelo.CodCronogramaFiltro))
                throw new ApplicationException("Debe seleccionar un cronograma");

            string accion = !string.IsNullOrWhiteSpace(modelo.Asignar) ? "A" : "R";
            List<ProcesoFMParametro> parametros = new List<ProcesoFMParametro>();
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 0,
                Tipo = "C",
                Valor = modelo.CodCronogramaFiltro
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 1,
                Tipo = "C",
                Valor = modelo.CodNomina
            });
            parametros.Add(new ProcesoFMParametro()
            {
                Posicion = 2,
                Tipo = "C",
                Valor = accion
            });
            ProcesoFM procesoFM = new ProcesoFM()
            {
                Parametros = parametros,
                Clase = "AsignacionPagoPensionadoCooperativaPrc" // job class of 010 EvbeLio.FM.Proceso (net48), run by name
            };

            Proceso_MH proceso = new Proceso_MH
            {
                PROCESO = $"AsignarReversarPagoCooperativa({modelo.CodCronogramaFiltro}, {modelo.CodNomina}, {accion})",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };
            ProcesoPrc procesoPrc = new ProcesoPrc(Motor);
            return await procesoPrc.InsertarPFM(proceso);
        }
    }
}
