/*
 * Business layer for several related record kinds: element assignments per employee, element
 * catalog entries, budgets with their element rows, and delivery periods with their per-employee
 * and per-element detail rows. Each database access opens its own DotacionBD (or DotacionEntregaBD
 * or IncluirDotacionEntregaPrc) in a using block, so no data object outlives the call. Across
 * calls the instance keeps the inherited Motor and Validacion and the bEsHumanoEL flag. Where a
 * method validates, it adds messages to Validacion and calls Validar before the write. Some writes
 * go back through sibling methods: IncluirEmpleados and Actualizar(DotacionEntregaDetE, string)
 * change the period's ESTADO through Seleccionar and Actualizar(DotacionEntrega_MPP).
 */
namespace EvbeLio.PP.Proceso
{
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using System.Linq;
    using System.Collections.Generic;
    using System;

    public class DotacionPrc : BasePrc
    {
        /// <summary>
        /// Only ActualizarEstado and Actualizar(DotacionEntregaEmpleado_MPP) copy this onto
        /// DotacionBD.EsHumanoEL, so set it on the instance before calling either of them; other
        /// methods ignore it.
        /// </summary>
        public bool bEsHumanoEL = false;
        /// <summary>
        /// Motor is handed to BasePrc, and every method later uses the inherited Motor to build its
        /// own DotacionBD.
        /// </summary>
        public DotacionPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        #region Dotación

        /// <summary>
        /// Looks the assignment up by the employee and element code pair and returns whatever the
        /// data layer gives back.
        /// </summary>
        public Dotacion_MPP Seleccionar(decimal CodEmpleado, decimal CodElementoDotacion)
        {
            Dotacion_MPP entidad = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                entidad = db.SeleccionarModelo(CodEmpleado, CodElementoDotacion);
            }

            return entidad;
        }

        /// <summary>
        /// The insert runs only after ValidarModelo. The method returns the same instance it
        /// received, with whatever the data layer set on it.
        /// </summary>
        public Dotacion_MPP Insertar(Dotacion_MPP Modelo)
        {
            this.ValidarModelo(Modelo);
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Insertar(Modelo);
            }

            return Modelo;
        }

        public void ValidarModelo(Dotacion_MPP Modelo)
        {
            if (Modelo == null)
            {
                this.Validacion.Agregar("No se ha recibido información.");
            }

            this.Validacion.Validar();

            if (Modelo.CODEMPLEADO <= 0)
            {
                this.Validacion.AgregarRequerido("CODEMPLEADO");
            }

            if (Modelo.CODELEMENTODOTACION <= 0)
            {
                this.Validacion.AgregarRequerido("CODELEMENTODOTACION");
            }

            // CANTIDAD is optional: null passes, but a given value must be positive, so 0 or -1 is
            // flagged as required.
            if (Modelo.CANTIDAD.HasValue && Modelo.CANTIDAD.Value <= 0)
            {
                this.Validacion.AgregarRequerido("CANTIDAD");
            }

            // TALLA rejects null, empty and whitespace-only text.
            if (string.IsNullOrWhiteSpace(Modelo.TALLA))
            {
                this.Validacion.AgregarRequerido("TALLA");
            }

            // Every field problem collected above is reported by this single call, not one at a
            // time.
            this.Validacion.Validar();
        }

        /// <summary>
        /// Deletes by the code pair with no validation and no existence check beforehand.
        /// </summary>
        public void Eliminar(decimal CodEmpleado, decimal CodElemento)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Borrar(CodEmpleado, CodElemento);
            }
        }

        #endregion

        #region ElementoDotacion

        public ElementoDotacion_MPP Seleccionar(decimal CodElementoDotacion)
        {
            ElementoDotacion_MPP entidad = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                entidad = db.Seleccionar(CodElementoDotacion);
            }

            return entidad;
        }

        /// <summary>
        /// Catalog entries need a positive code and a non-blank name before the insert.
        /// </summary>
        public ElementoDotacion_MPP Insertar(ElementoDotacion_MPP Modelo)
        {
            this.ValidarElemento(Modelo);
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Insertar(Modelo);
            }

            return Modelo;
        }

        /// <summary>
        /// Runs the same checks as Insertar, so an update also needs a code and a name.
        /// </summary>
        public ElementoDotacion_MPP Actualizar(ElementoDotacion_MPP Modelo)
        {
            this.ValidarElemento(Modelo);
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Actualizar(Modelo);
            }

            return Modelo;
        }
        /// <summary>
        /// Saves the element list of one delivery period. Elements already in the period but absent
        /// from the new list count as removed, and a removal is refused while employee detail rows
        /// still reference that element. A null list does nothing. An empty list takes the period
        /// code from CodDotacionEntrega, and with no code given nothing is checked.
        /// </summary>
        public List<ElementoDotacionEntrega_MPP> Actualizar(List<ElementoDotacionEntrega_MPP> Modelo, string CodDotacionEntrega = "")
        {
            // Stays empty when Modelo is null. Otherwise it becomes the period code used both by
            // the removal check and by db.Actualizar at the end.
            string CodDotacionEntrega2 = "";
            if (Modelo != null)
            {
                using (DotacionBD db = new DotacionBD(Motor))
                {
                    if (Modelo != null && (Modelo.Count > 0 || !string.IsNullOrWhiteSpace(CodDotacionEntrega)))
                    {
                        if ((Modelo.Count).Equals(0) && !string.IsNullOrWhiteSpace(CodDotacionEntrega))
                        {
                            CodDotacionEntrega2 = CodDotacionEntrega;
                        }
                        else
                        {
                            // With a non-empty list the code always comes from the first element,
                            // and the parameter is ignored even when it is supplied.
                            CodDotacionEntrega2 = Modelo.First().CODDOTACIONENTREGA;
                        }

                        // Loads the elements currently stored for the period so the loop can find
                        // which ones the new list drops.
                        List<ElementoDotacionEntrega_MPP> elementosPeriodo = db.Filtrar(new ElementoDotacionEntrega_MPP
                        {
                            CODDOTACIONENTREGA = CodDotacionEntrega2,
                        });

                        for (int i = 0; i < elementosPeriodo.Count; i++)
                        {
                            // Matching uses CODELEMENTODOTACION alone. For example, stored
                            // elements 3 and 7 against an incoming list holding only 3 leave 7 as
                            // a removal to check.
                            bool existeElemento = Modelo.Any(x => x.CODELEMENTODOTACION == elementosPeriodo[i].CODELEMENTODOTACION);
                            if (!existeElemento)
                            {
                                // Looks for employee detail rows in this period that still use the
                                // dropped element.
                                List<DotacionEntregaDet_MPP> elementosEmpleado = db.Filtrar(new DotacionEntregaDet_MPP
                                {
                                    CODDOTACIONENTREGA = CodDotacionEntrega2,
                                    CODELEMENTODOTACION = elementosPeriodo[i].CODELEMENTODOTACION
                                });
                                if (elementosEmpleado.Count > 0)
                                {
                                    // Raised inside the loop, at the first dropped element that
                                    // still has detail rows, before db.Actualizar below writes the
                                    // list.
                                    Validacion.Agregar("No se guardaron cambios, no es posible eliminar un elemento porque se encontraron regitros relacionados.");
                                    Validacion.Validar();
                                }
                            }
                        }
                    }
                    // Reached for any non-null list, including an empty one with no period code,
                    // in which case CodDotacionEntrega2 is still empty.
                    db.Actualizar(Modelo, CodDotacionEntrega2);
                }
            }
            return Modelo;
        }

        /// <summary>
        /// CodDotacionEntrega is forwarded unchanged, so its default null goes straight to the data
        /// layer.
        /// </summary>
        public List<ElementoDotacion_MPP> Filtrar(ElementoDotacion_MPP Modelo, string CodDotacionEntrega = null)
        {
            List<ElementoDotacion_MPP> lstModelo = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                lstModelo = db.Filtrar(Modelo, CodDotacionEntrega);
            }

            return lstModelo;
        }

        public List<DotacionEntregaDet_MPP> Filtrar(DotacionEntregaDet_MPP Modelo)
        {
            List<DotacionEntregaDet_MPP> lstModelo = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                lstModelo = db.Filtrar(Modelo);
            }

            return lstModelo;
        }

        /// <summary>
        /// Lists the element rows that match the period code and other fields set on Modelo.
        /// </summary>
        public List<ElementoDotacionEntrega_MPP> Filtrar(ElementoDotacionEntrega_MPP Modelo)
        {
            List<ElementoDotacionEntrega_MPP> lstModelo = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                lstModelo = db.Filtrar(Modelo);
            }

            return lstModelo;
        }

        /// <summary>
        /// The code must be positive and ELEMENTODOTACION must be non-blank. Both messages are
        /// collected before the single Validar.
        /// </summary>
        public void ValidarElemento(ElementoDotacion_MPP Modelo)
        {
            if (Modelo == null)
            {
                this.Validacion.Agregar("No se ha recibido información.");
            }

            if (Modelo.CODELEMENTODOTACION <= 0)
            {
                this.Validacion.AgregarRequerido("CODELEMENTODOTACION");
            }

            if (string.IsNullOrWhiteSpace(Modelo.ELEMENTODOTACION))
            {
                this.Validacion.AgregarRequerido("ELEMENTODOTACION");
            }

            this.Validacion.Validar();
        }

        #endregion

        #region Presupuesto

        /// <summary>
        /// A budget is inserted only when its dates do not overlap a registered range, as checked
        /// by ValidaFechaIntervalo.
        /// </summary>
        public PresupuestoDotacion_MPP Insertar(PresupuestoDotacion_MPP Modelo)
        {
            this.ValidaFechaIntervalo(Modelo);
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Insertar(Modelo);
            }

            return Modelo;
        }

        /// <summary>
        /// Any positive result from db.FechaIntervalo counts as an overlap and is raised at once. A
        /// result of 0 or less lets the caller continue.
        /// </summary>
        public void ValidaFechaIntervalo(PresupuestoDotacion_MPP Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                decimal iValidacion = db.FechaIntervalo(Modelo);
                if (iValidacion > 0)
                {
                    Validacion.Agregar("La Entrada esta en un Intervalo de Fechas ya Registrado");
                    Validacion.Validar();
                }
            }
        }

        /// <summary>
        /// Writes the budget element list as given, with no validation.
        /// </summary>
        public void Actualizar(List<PresupuestoElemento_MPP> Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Actualizar(Modelo);
            }
        }

        /// <summary>
        /// Unlike Insertar, no date-overlap check runs before this update.
        /// </summary>
        public PresupuestoDotacion_MPP Actualizar(PresupuestoDotacion_MPP Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Actualizar(Modelo);
            }
            return Modelo;
        }

        public PresupuestoDotacion_MPP Seleccionar(PresupuestoDotacion_MPP Modelo)
        {
            PresupuestoDotacion_MPP modelos = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                modelos = db.Seleccionar(Modelo);
            }

            return modelos;
        }

        public List<PresupuestoDotacion_MPP> Filtrar(PresupuestoDotacion_MPP Modelo)
        {
            List<PresupuestoDotacion_MPP> modelos = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                modelos = db.Filtrar(Modelo);
            }

            return modelos;
        }

        /// <summary>
        /// Same pass-through as the other Filtrar overloads, but for the PresupuestoDotacionE
        /// shape.
        /// </summary>
        public List<PresupuestoDotacionE> Filtrar(PresupuestoDotacionE Modelo)
        {
            List<PresupuestoDotacionE> modelos = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                modelos = db.Filtrar(Modelo);
            }

            return modelos;
        }

        public List<PresupuestoElemento_MPP> Filtrar(PresupuestoElemento_MPP Modelo)
        {
            List<PresupuestoElemento_MPP> modelos = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                modelos = db.Filtrar(Modelo);
            }

            return modelos;
        }

        public List<DotacionPresupuesto_MVIPP> Filtrar(DotacionPresupuesto_MVIPP Modelo)
        {
            List<DotacionPresupuesto_MVIPP> modelos = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                modelos = db.Filtrar(Modelo);
            }

            return modelos;
        }

        /// <summary>
        /// Returns false when the budget is not found or when any element row is linked to it. It
        /// returns true only after the delete.
        /// </summary>
        public bool Eliminar(PresupuestoDotacion_MPP Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                // Modelo is replaced by the stored record, so the filter and the delete below use
                // the database's CODPRESUPUESTO.
                Modelo = db.Seleccionar(Modelo);
                if (Modelo == null)
                {
                    return false;
                }

                // Filters by the budget code with CODELEMENTODOTACION set to 0. Any returned row
                // blocks the delete.
                List<PresupuestoElemento_MPP> d = db.Filtrar(new PresupuestoElemento_MPP
                {
                    CODPRESUPUESTO = Modelo.CODPRESUPUESTO,
                    CODELEMENTODOTACION = 0
                });

                if (d.Count > 0)
                {
                    return false;
                }

                // Messages already pending in Validacion are checked before the delete runs.
                this.Validacion.Validar();
                db.Eliminar(Modelo);
                return true;
            }
        }
        #endregion

        #region Dotación Entrega

        /// <summary>
        /// Returns true when the data layer's count for this period, employee link and state is 0,
        /// and false for any other count.
        /// </summary>
        public bool ContarPorEstado(DotacionEntregaDet_MPP Modelo)
        {
            decimal i = 0;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                i = db.ContarPorEstado(Modelo.CODDOTACIONENTREGA, Modelo.NUMVINCULACION, Modelo.ESTADO, true);
                if (i == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Warns, without changing data, when adding Cantidad would push the executed amount of the
        /// period's budget past the budgeted amount, or when no budget exists for the period's
        /// dates.
        /// </summary>
        public void ValidaPresupuesto(decimal Cantidad, string CodDotacion)
        {
            decimal CantidadPresupuesto = 0;
            decimal CantidadEjecucion = 0;
            decimal ValidarFecha = 0;
            DateTime Fecha_Inicio = new DateTime();
            DateTime Fecha_Fin = new DateTime();
                        
            using (DotacionBD db = new DotacionBD(Motor))
            {
                #region Se obtienen Fecha Inicio y Fecha Fin//

                // Item1 is the period's start date and Item2 its end date, both looked up from
                // CodDotacion.
                Tuple<DateTime, DateTime> dateTimeTuple = db.CodDotacionPorFecha(CodDotacion);
                Fecha_Inicio = dateTimeTuple.Item1;
                Fecha_Fin = dateTimeTuple.Item2;

                #endregion

                #region Se valida si esa Fecha Existe en la Tabla Presupuesto Dotacion//

                // The returned value also serves as the key passed to VerificarPresupuesto, so a
                // positive value means a budget was found for those dates.
                ValidarFecha = db.ValidarFecha(Fecha_Inicio, Fecha_Fin);
                if (ValidarFecha > 0)
                {
                    #region Valida que La Cantidad no excedan el Presupuesto o que No Exista Presupuesto//

                    Tuple<decimal?, decimal?> Tuple = db.VerificarPresupuesto(ValidarFecha);
                    // The limit check is skipped when either amount is null.
                    if (Tuple.Item1.HasValue && Tuple.Item2.HasValue)
                    {
                        // Executed plus new quantity against the budget. For example, 80 executed
                        // plus 30 gives 110, which exceeds 100 and warns; 70 plus 30 equals 100
                        // and passes.
                        CantidadEjecucion = Tuple.Item1.Value + Cantidad;
                        CantidadPresupuesto = Tuple.Item2.Value;
                        if (CantidadEjecucion > CantidadPresupuesto)
                        {
                            // Added as ExcepcionTipo.Advertencia, as is the missing-budget message
                            // below.
                            this.Validacion.Agregar("¡La cantidad ejecutada supera la cantidad presupuestada por favor verifique!", null, ExcepcionTipo.Advertencia);
                        }
                    }
                    #endregion
                }
                else
                {
                    this.Validacion.Agregar("No existe un presupuesto para el periodo ingresado.", null, ExcepcionTipo.Advertencia);
                }
                // Reached on both branches, so any warning added above is reported by this one
                // call.
                this.Validacion.Validar();
            }
                #endregion
        }

        /// <summary>
        /// ValidarPeriodo runs without a mode, so an empty code is passed to the overlap query.
        /// </summary>
        public DotacionEntrega_MPP Insertar(DotacionEntrega_MPP Modelo)
        {
            this.ValidarPeriodo(Modelo);

            #region Asigna Estado Si es nulo o Vacío//

            // Null or empty ESTADO becomes "I". Whitespace-only text is kept as it is.
            if (String.IsNullOrEmpty(Modelo.ESTADO))
            {
                string EstadoInicial = "I";
                Modelo.ESTADO = EstadoInicial;
            }
            #endregion

            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Insertar(Modelo);
            }

            return Modelo;
        }

        public DotacionEntrega_MPP Seleccionar(string CodDotacionEntrega)
        {
            DotacionEntrega_MPP entidad = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                entidad = db.Seleccionar(CodDotacionEntrega);
            }

            return entidad;
        }

        /// <summary>
        /// Mode "U" makes the overlap query receive this period's own code, while inserts pass an
        /// empty string.
        /// </summary>
        public DotacionEntrega_MPP Actualizar(DotacionEntrega_MPP Modelo)
        {
            this.ValidarPeriodo(Modelo, "U");
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Actualizar(Modelo);
            }

            return Modelo;
        }

        /// <summary>
        /// Validar requires FECHAENTREGA and TALLA before the detail row is written.
        /// </summary>
        public DotacionEntregaDet_MPP Actualizar(DotacionEntregaDet_MPP Modelo)
        {
            this.Validar(Modelo);
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Actualizar(Modelo);
            }

            return Modelo;
        }

        /// <summary>
        /// Employee records are updated first with ActualizarEstadoEmp. The boolean returned comes
        /// from the second call, ActualizarEstado, on the detail list.
        /// </summary>
        public bool ActualizarEstado(List<DotacionEntregaDetE> Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.EsHumanoEL = bEsHumanoEL;
                db.ActualizarEstadoEmp(Modelo);
                return db.ActualizarEstado(Modelo);
            }
        }

        public void Validar(DotacionEntregaDet_MPP Modelo)
        {
            if (Modelo == null)
            {
                this.Validacion.Agregar("No se ha recibido información.");
            }

            // Only a null FECHAENTREGA is flagged, and TALLA must be non-blank.
            if (Modelo.FECHAENTREGA == null && Modelo.FECHAENTREGA == null)
            {
                this.Validacion.AgregarRequerido("FECHAENTREGA");
            }

            if (string.IsNullOrWhiteSpace(Modelo.TALLA))
            {
                this.Validacion.AgregarRequerido("TALLA");
            }

            this.Validacion.Validar();
        }

        /// <summary>
        /// Modo "U" passes the period's own code to EstaEnIntervalo2. Any other value, including
        /// the default, passes an empty string.
        /// </summary>
        public void ValidarPeriodo(DotacionEntrega_MPP Modelo, string Modo="")
        {
            if (Modelo == null)
            {
                this.Validacion.Agregar("No se ha recibido información.");
            }

            if (String.IsNullOrEmpty(Modelo.CODDOTACIONENTREGA))
            {
                this.Validacion.AgregarRequerido("CODDOTACIONENTREGA");
            }

            using (DotacionEntregaBD db = new DotacionEntregaBD(Motor))
            {
                // The dates go through ToShortDateString, so the time of day plays no part in the
                // overlap query.
                if (db.EstaEnIntervalo2(Modelo.FECHAINI.ToShortDateString(), Modelo.FECHAFIN.ToShortDateString(), Modo.Equals("U") ? Modelo.CODDOTACIONENTREGA : string.Empty) > 0)
                {
                    Validacion.Agregar("La Entrada esta en un Intervalo de Fechas ya Registrado");
                }
                else if (DateTime.Parse(Modelo.FECHAINI.ToShortDateString()) > DateTime.Parse(Modelo.FECHAFIN.ToShortDateString()))
                {
                    Validacion.Agregar("La Fecha final no puede se menor a la fecha inicial");
                }

                // The missing-code, overlap and date-order messages are all raised here together.
                Validacion.Validar();
            }
        }

        /// <summary>
        /// IniciarValores must run before AplicarEmpleados on the same IncluirDotacionEntregaPrc
        /// instance. The result array holds the message at index 0 and the count as text at index
        /// 1.
        /// </summary>
        public string[] IncluirEmpleados(string CodDotacionEntrega)
        {
            string[] Respuesta = new string[] { string.Empty, string.Empty };
            using (IncluirDotacionEntregaPrc db = new IncluirDotacionEntregaPrc(Motor))
            {
                db.IniciarValores(CodDotacionEntrega);
                decimal Cantidad = db.AplicarEmpleados();

                Respuesta[0] = "Se incluyeron " + Cantidad.ToString() + " empleados, para entrega de dotacion.";
                Respuesta[1] = Cantidad.ToString();
                DotacionEntrega_MPP dotacionEntrega = this.Seleccionar(CodDotacionEntrega);
                // When at least one employee was included, the period's ESTADO becomes "P". This
                // goes through Actualizar, which reruns ValidarPeriodo in "U" mode, so a period
                // failing that check raises after the employees were already applied.
                if (Cantidad > 0)
                {
                    dotacionEntrega.ESTADO = "P";
                    dotacionEntrega = this.Actualizar(dotacionEntrega);
                }
                
            }
            return Respuesta;
        }

        public List<DotacionEntrega_MPP> Filtrar(DotacionEntrega_MPP Modelo)
        {
            List<DotacionEntrega_MPP> modelos = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                modelos = db.Filtrar(Modelo);
            }

            return modelos;
        }

        /// <summary>
        /// Both lookups run before either result is checked. A found employee detail or element row
        /// blocks the delete and returns false.
        /// </summary>
        public bool Eliminar(string CodDotacionEntrega)
        {
            DotacionEntregaDet_MPP ModeloE = null;
            ElementoDotacionEntrega_MPP ModeloEl = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                ModeloE = db.ValidaEmpleado(CodDotacionEntrega);
                ModeloEl = db.ValidaElemento(CodDotacionEntrega);
                if (ModeloE != null)
                {
                    return false;
                }
                if (ModeloEl != null)
                {
                    return false;
                }
                db.Eliminar(CodDotacionEntrega);
                return true;
            }
        }

        public void EliminarEntrega(string CodDotacionEntrega)
        {
        }

        /// <summary>
        /// The filters are passed through as given. CODEMPLEADORESPONSABLE may be null.
        /// </summary>
        public List<DotacionEntregaDetE> Filtrar(string CODDOTACIONENTREGA, string CODDEPENDENCIA,
            string CODCARGOEMPRESA, decimal? CODEMPLEADORESPONSABLE, string Estado)
        {
            List<DotacionEntregaDetE> lstModelo = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                lstModelo = db.Filtrar(CODDOTACIONENTREGA, CODDEPENDENCIA, CODCARGOEMPRESA, CODEMPLEADORESPONSABLE, Estado);
            }

            return lstModelo;
        }

        public List<DotacionEntregaDetE> FiltrarEntregaPorEmpleado(decimal CodEmpleado)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                return db.FiltrarEntregaPorEmpleado(CodEmpleado);
            }
        }

        /// <summary>
        /// Actualiza las cantidades a entregar
        /// </summary>
        /// <param name="Modelo"></param>
        /// <param name="modo"></param>
        /// <returns></returns>
        public DotacionEntregaDetE Actualizar(DotacionEntregaDetE Modelo, string modo)
        {
            // The two selection checks and the quantity check below all add messages before one
            // Validar, so every missing selection is reported together.
            if (Modelo.Elementos == null || !Modelo.Elementos.Any(x => x.EsSeleccionado))
                this.Validacion.Agregar("Debe seleccionar al menos un elemento para asignar.");

            if (Modelo.EmpleadosAsignados == null || !Modelo.EmpleadosAsignados.Any(x => x.EsSeleccionado))
                this.Validacion.Agregar("Debe seleccionar al menos un empleado para asignar.");

            if (Modelo.EmpleadosAsignados != null)
            {
                foreach (var item in Modelo.EmpleadosAsignados)
                {
                    // Each selected employee with a zero quantity adds its own message, so two
                    // such employees give two messages.
                    if (item.CANTIDAD.Equals(0) && item.EsSeleccionado)
                        this.Validacion.Agregar("Debe ingresar la cantidad a entregar.");
                }
            }

            this.Validacion.Validar();


            // ESTADO is compared with "E" ignoring case. The period is rewritten through
            // Actualizar, rerunning ValidarPeriodo in "U" mode, before the quantities are written
            // below.
            var dotacionEntrega = this.Seleccionar(Modelo.CODDOTACIONENTREGA);
            if (string.Compare(dotacionEntrega.ESTADO, "E", true) != 0)
            {
                dotacionEntrega.ESTADO = "E";
                dotacionEntrega = this.Actualizar(dotacionEntrega);
            }

            using (DotacionBD db = new DotacionBD(Motor))
                db.Actualizar(Modelo, modo);

            return Modelo;
        }

        /// <summary>
        /// Returns the data layer's string as it is.
        /// </summary>
        public string ExisteEntregaDetPendiente(decimal CodEmpleado)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                return db.ExisteEntregaDetPendiente(CodEmpleado);
            }
        }

        #region DotacionEntregaDet

        /// <summary>
        /// Unlike Actualizar for the same type, no Validar runs before the insert.
        /// </summary>
        public DotacionEntregaDet_MPP Insertar(DotacionEntregaDet_MPP Modelo)
        {

            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Insertar(Modelo);
            }

            return Modelo;
        }

        public DotacionEntregaDet_MPP Seleccionar(DotacionEntregaDet_MPP Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                return db.Seleccionar(Modelo);
            }
        }

        /// <summary>
        /// Deletes one element row. If no element rows remain for that period and employee link,
        /// the employee record found by all three keys goes back to ESTADO "P". The method returns
        /// true in every case.
        /// </summary>
        public bool Eliminar(string CodDotacionEntrega, decimal NumVinculacion, decimal VinculacionDet
            , decimal CodElementoDotacion)
        {
            DotacionEntregaDet_MPP ModeloE = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.Eliminar(CodDotacionEntrega, NumVinculacion, CodElementoDotacion);                
                // Checked after the delete, so the row just removed is not counted.
                ModeloE = db.ValidaElementos(CodDotacionEntrega, NumVinculacion);
            }
            if (ModeloE == null)
            {
                DotacionEntregaEmpleado_MPP ModeloM = Seleccionar(CodDotacionEntrega, NumVinculacion, VinculacionDet);
                ModeloM.ESTADO = "P";
                // Goes through Actualizar(DotacionEntregaEmpleado_MPP), which copies bEsHumanoEL
                // to the data layer.
                ModeloM = Actualizar(ModeloM);
            }
            return true;
        }

        /// <summary>
        /// Returns 1 when the data layer finds an element row for the period and employee link, and
        /// 0 otherwise.
        /// </summary>
        public decimal ValidaElemento(string CodDotacionEntrega, decimal NumVinculacion)
        {
            decimal Validado = 0;
            DotacionEntregaDet_MPP ModeloE = null;
            using (DotacionBD db = new DotacionBD(Motor))
            {
                ModeloE = db.ValidaElementos(CodDotacionEntrega, NumVinculacion);
            }
            if (ModeloE != null)
                Validado = 1;
            return Validado;
        }

        #endregion

        #region DotacionEntregaEmpleado

        public DotacionEntregaEmpleado_MPP Seleccionar(string CodDotacionEntrega,
            decimal NumVinculacion, decimal VinculacionDet)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                return db.Seleccionar(CodDotacionEntrega, NumVinculacion, VinculacionDet);
            }
        }

        /// <summary>
        /// Looks the employee record up by period and link alone, without VinculacionDet.
        /// </summary>
        public DotacionEntregaEmpleado_MPP SeleccionarXImportacion(string CodDotacionEntrega,
            decimal NumVinculacion)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                return db.SeleccionarXImportacion(CodDotacionEntrega, NumVinculacion);
            }
        }

        /// <summary>
        /// True when db.ValidaFinalizar returns 0 or less. Any positive value returns false.
        /// </summary>
        public bool ValidaFinalizar(DotacionEntregaEmpleado_MPP Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                if (db.ValidaFinalizar(Modelo)>0)
                {
                    return false;
                }
                else
                {                    
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns the object the data layer gives back, not necessarily the instance passed in.
        /// </summary>
        public DotacionEntregaEmpleado_MPP Actualizar(DotacionEntregaEmpleado_MPP Modelo)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                db.EsHumanoEL = bEsHumanoEL;
                return db.Actualizar(Modelo);                
            }
        }

        /// <summary>
        /// Deletes only when Estado equals "P" ignoring case. For example, "p" reaches db.Eliminar,
        /// while "E" returns false without a delete.
        /// </summary>
        public bool Eliminar(string CodDotacionEntrega, decimal NumVinculacion, string Estado)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                if (string.Compare(Estado, "P", true) == 0)
                {
                    return db.Eliminar(CodDotacionEntrega, NumVinculacion, Estado);
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion

        #region ElementoDotacionEntrega

        /// <summary>
        /// Finds one element row of a period by the period code and the element code.
        /// </summary>
        public ElementoDotacionEntrega_MPP Seleccionar(string CodDotacionEntrega,  decimal CodElemento)
        {
            using (DotacionBD db = new DotacionBD(Motor))
            {
                return db.Seleccionar(CodDotacionEntrega,  CodElemento);
            }
        }
        #endregion
        #endregion
    }
}
