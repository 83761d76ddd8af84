/*
 * Names three phases, each with an id and a display name that contains spaces and accents, and
 * resolves either key back to the static instance.
 */
using FendaNo.Comun.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Modelo.PE.TO
{
    public class FasesEnum_TO : Enumerador
    {
        public FasesEnum_TO(int id, string nombre) : base(id, nombre)
        {
        }

        public static IList<FasesEnum_TO> List()
        {
            return new FasesEnum_TO[] {
                ValidacionDocumentos,
                Sustanciacion,
                ValidacionLiquidacionGalbedex
            };
        }

        public static FasesEnum_TO FilterByName(string value)
        {
            // The name compared is the display text, so "sustanciacion" finds Sustanciacion but
            // "ValidacionDocumentos" finds nothing and Single throws; only case is ignored, so a
            // missing accent, as in "Liquidacion", also makes no match.
            var retorno = List().Single(x => string.Equals(x.Nombre, value, System.StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static FasesEnum_TO FilterById(int value)
        {
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        public static FasesEnum_TO ValidacionDocumentos = new FasesEnum_TO(1, "Validacion de Documentos");
        public static FasesEnum_TO Sustanciacion = new FasesEnum_TO(2, "Sustanciacion");
        public static FasesEnum_TO ValidacionLiquidacionGalbedex = new FasesEnum_TO(3, "Validacion Liquidación Galbedex");
    }
}
