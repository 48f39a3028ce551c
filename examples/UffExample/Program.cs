/*
 * Writes a UFF file and reads it back. It builds parameter definitions, a store of values, a
 * conditional section that wraps default values, and a language resource with its data section.
 * These go into one container, which is serialized to the file named by the sole argument. A fresh
 * container then deserializes the file, each section prints itself, and the CRC result decides the
 * exit code.
 */
using System;
using System.IO;
using System.Text;
using UffTool.Sections;
using UffTool.UffSections;

namespace UffExample
{
    /// <summary>
    /// Writes a UFF file with a few sections to the given path, reads it back and prints its sections.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Any argument count other than one prints usage and exits with 2, kept apart from the
            // CRC exit codes 0 and 1.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: UffExample <file.uff>");
                return 2;
            }

            UffParCreate definitions = new UffParCreate(1);
            definitions.AddGroup(2, 1, 1, 0);
            definitions.AddGenInt(0, UffParCreate.GetParIdx(1, 1), 0, 0, 0, 50, 0, 100);
            definitions.AddPar16Bit(0, UffParCreate.GetParIdx(1, 2), 0, 4, 0, 3, 0, 10);

            UffParameterStoreSection values = new UffParameterStoreSection(UffParameterStoreSection.FUNC_INTVAL_FLASH, 1);
            values.AddData(1, 1, ValueDataType.E_LEGACY_NOT_USED, 0, 75, 0, 0);
            values.AddData(2, 1, ValueDataType.VT_UCHAR, 0, 7u, 0, 0);

            // The defaults added below sit inside this section, tied to comparing parameter 2 of
            // group 1 with the selector value 7.
            UffIfSection onlyIfSet = new UffIfSection { Group = 1, ParameterIndex = 2, ComparisonFunc = CompFunc.EQUAL, SelectorValue = 7 };
            UffParameterStoreSection defaults = new UffParameterStoreSection(UffParameterStoreSection.FUNC_DEFAULT_VALUE, 1);
            defaults.AddData(1, 1, ValueDataType.E_LEGACY_NOT_USED, 0, 50, 0, 0);
            onlyIfSet.AddSubSection(defaults);

            UffNonUffDataInfo resource = UffNonUffDataInfo.GetLanguageResourceSection(true);
            resource.AddDataContent(Encoding.UTF8.GetBytes("Speed=Vitesse;Torque=Couple"));

            UffContainer container = new UffContainer();
            container.AddUffSection(definitions);
            container.AddUffSection(values);
            container.AddUffSection(onlyIfSet);
            container.AddUffSection(resource);
            // The resource's data section goes into the container as a section of its own,
            // directly after its info section.
            container.AddUffSection(resource.DataSection);
            using (FileStream file = File.Create(args[0]))
            {
                container.Serialize(file);
            }

            // It must be assigned before being passed by ref, and DeSerialize reports the checksum
            // outcome through it.
            bool crcError = false;
            using (FileStream file = File.OpenRead(args[0]))
            {
                foreach (UFFBase section in new UffContainer().DeSerialize(file, ref crcError))
                {
                    Console.Write(section.ToString(0));
                }
            }
            Console.WriteLine(crcError ? "CRC check failed" : "CRC check passed");
            // The process returns 1 when the CRC check failed and 0 when it passed.
            return crcError ? 1 : 0;
        }
    }
}
