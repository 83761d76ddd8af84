/*
 * Answers whether a blocking escalation process exists. Both methods read the blocking state codes
 * from the ESCALAMIENTOCONF/ESTBLOQPRES alias, which defaults to "4", split them on commas, and
 * pass them to EscalamientoBD_TO.TieneProcesoEscalamiento.
 */
using Dapper;
using FendaNo.BD;
using FendaNo.BD.HG.TO;
using FendaNo.Comun;
using FendaNo.Modelo.HG;
using FendaNo.Modelo.HG.TO;
using FendaNo.Proceso;
using Newtonsoft.Json;
using System;


namespace FendaNo.Proceso.HG.TO
{
    public class EscalamientoPrc : BasePrc
    {
        private readonly EscalamientoBD_TO _escalamientoBD;


        public EscalamientoPrc(Motor motor) : base(motor)
        {
            _escalamientoBD = new EscalamientoBD_TO(motor);

        }

        public bool TieneProcesoEscalamientoPrestacion(Decimal codPrestacion)
        {
            String[] estadosBloqueo = this.Motor.LeerAliasNumeroDet("ESCALAMIENTOCONF", "ESTBLOQPRES", "4")
                .Split(',');

            // "#0" drops the decimals, so 1234.00 becomes "1234" and the JSON sent is ["1234"].
            String[] codPrestaciones = { codPrestacion.ToString("#0") };

            var jsonEmpleado = JsonConvert.SerializeObject(codPrestaciones);

            bool tieneProcesoEscalamiento = _escalamientoBD.TieneProcesoEscalamiento(jsonEmpleado, 2M, estadosBloqueo, null);

            return tieneProcesoEscalamiento;
        }

        public bool TieneProcesoEscalamiento(String referencia, Decimal codTipoOrigen, string codEmpleado = "")
        {

            String[] estadosBloqueo = this.Motor.LeerAliasNumeroDet("ESCALAMIENTOCONF", "ESTBLOQPRES", "4")
                .Split(',');

            bool tieneProcesoEscalamiento = false;

            if(!String.IsNullOrWhiteSpace(codEmpleado))
            {
                tieneProcesoEscalamiento = _escalamientoBD.TieneProcesoEscalamiento(codEmpleado, estadosBloqueo);
            }

            // The reference check always runs. The employee check runs only for a non-blank
            // codEmpleado, and either check being true makes the result true.
            return (_escalamientoBD.TieneProcesoEscalamiento(referencia, codTipoOrigen, estadosBloqueo, "N") || tieneProcesoEscalamiento);
        }
    }
    
}
