using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using System;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Prceso que se encarga de validar la programación
    /// de horas y devolver horas a la bolsa si se debe
    /// </summary>
    public class ValidarProgramacionHorasPrc : IProcesoContinuo
    {
        private readonly Motor Motor;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="_motor"></param>
        public ValidarProgramacionHorasPrc(Motor _motor)
        {
            this.Motor = _motor;
        }
        /// <summary>
        /// Método que ejecuta el proceso
        /// </summary>
        public void Ejecutar()
        {
            //Revisa si el proceso está activado
            if (Motor.LeerConfiguracion(6893, "N").Equals("S"))
            {
                //Verifica se hay horas para la validación
                decimal HorasValidarActual = decimal.Parse(Motor.LeerConfiguracion(6894,"0"));
                // Zero or a negative window means nothing is checked. A non-numeric setting makes
                // decimal.Parse throw.
                if(HorasValidarActual > 0) { 
                    using (ProgramacionHorasBD Modelo = new ProgramacionHorasBD(Motor))
                    {
                        using (ProgramacionHorasDetBD ModeloDet = new ProgramacionHorasDetBD(Motor))
                        {
                            //Obtiene las programaciones de horas vencidas
                            DataTable dtVencidasNoAceptadas = Modelo.ObtenerProgramacionesVencidas(HorasValidarActual);

                            //Si está activa la devolución de horas de las parciales al vencer la programación
                            if (Motor.LeerConfiguracion(6895, "N").Equals("S"))
                            {
                                // Obtiene las programaciones de horas con parciales rechazadas
                                DataTable dtConParcialesRechazadas = Modelo.ObtenerProgramacionesParciales(HorasValidarActual);

                                // One return call per pool: rows of 4 and 6 hours for pool 10
                                // become a single return of 10 hours. Field<decimal> throws if
                                // HORAS or the pool code is null.
                                var horasDevolver = dtVencidasNoAceptadas.AsEnumerable()
                                                    .GroupBy(row => row.Field<decimal>("CODDISTRIBUCIOBOLSAHORA"))
                                                    .Select(r => new { CODDISTRIBUCIOBOLSAHORA = r.Key, TOTALHORAS = r.Sum(row => row.Field<decimal>("HORAS")) });
                                //Devuelve a la bolsa de horas lo que debe devolver
                                using (ProgramacionHorasDetPrc Proceso = new ProgramacionHorasDetPrc(Motor))
                                {
                                    // The grouping is lazy and is evaluated here, once.
                                    foreach (var item in horasDevolver)
                                    {
                                        Proceso.RetornarHorasBolsa(item.CODDISTRIBUCIOBOLSAHORA, item.TOTALHORAS);
                                    }

                                    //Lo mismo de arriba pero para las parciales rechazadas
                                    foreach (DataRow item in dtConParcialesRechazadas.Rows)
                                    {
                                        // Values go through their text form, so a null cell (empty
                                        // string) throws, and parsing follows the current culture.
                                        Proceso.RetornarHorasBolsa(Convert.ToDecimal(item["CODDISTRIBUCIOBOLSAHORA"].ToString()), Convert.ToDecimal(item["PARCIALESRECHAZADAS"].ToString()));
                                    }
                                }
                            }

                            //Odtiene codigos de programacion
                            IEnumerable<decimal> RegistroRechazo = dtVencidasNoAceptadas.AsEnumerable().Select(x => x.Field<decimal>("CODPROGRAMACION")).Distinct();
                            // Recorre el arreglo para
                            // hacer un rechazo en el log y en el detalle
                            foreach (decimal item in RegistroRechazo)
                            {
                                // Rejection runs after the hours are returned, using the same
                                // table read before any change. Distinct sends one rejection per
                                // schedule, even when it has several rows.
                                ModeloDet.RechazoAutomaticoHorasAsignadas(item);
                            }
                        }
                    }
                }
            }
        }
    }
}
