/*
 * Supplies Bollinger Bands, Bulls Power and CCI values, and values from separately built indicator
 * libraries, to trading scripts as one double for one bar. The chart-based methods convert product
 * and period and fetch raw chart data. They then look up a result in dictStudyResultCache under a
 * key built from the study type and its parameters, computing and storing it only on a miss;
 * GetSpecificTimeTAResult then reads one buffer at a bar offset. The array-based variants wrap
 * each input number as a data point and compute without caching. GetStudyCustom loads a library
 * from the AlgoTrade folder, runs its script against a fresh AlgoTradeFunction and reads a value
 * from the buffers that instance collected.
 */
using AlgoTrade.BaseFunction;
using AlgoTrade.Helper;
using AlgoTrade.Interface;
using System;
using pelraTro.Study;
using pelraTro.Data;
using System.Reflection;
using zalviVo;
using System.Collections.Generic;
using System.Linq;
using pelraTro;
using System.IO;
using System.Runtime.CompilerServices;

namespace AlgoTrade.LiveTrade
{
    using MDouble = AlgoTrade.Program.MDouble;
    using MInt = AlgoTrade.Program.MInt;
    using MString = AlgoTrade.Program.MString;

    public partial class AlgoTradeFunction : AlgoTradeBaseFunction, velveVan.FEModule.ChartModule.IFEChartRequestCaller 
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetStudyBands(MString product, MInt period, MInt interval, MInt deviation, MInt bands_shift, MInt applied_price, MInt mode, MInt shift)
        {
            List<FXChartData> chartDataRaw = null;
            List<KeyValuePair<string, object>> metadata = null;
            AlgoTradeStudyKey studyKey = null;
            FXTAResult study = null;

            // The converted product and period, not the caller's, go into both the data request
            // and the cache key.
            ConvertProductAndPeriod(ref product, ref period);

            chartDataRaw = GetRawChartDataList(product, period, 0);

            // Missing chart data yields 0, which the caller cannot tell apart from a real study
            // value of 0.
            if (chartDataRaw != null) metadata = new List<KeyValuePair<string, object>>();
            else return 0;

            // mode and shift stay out of the key because they only select from the result, so mode
            // 0 and mode 1 with the same settings reuse one cached computation.
            metadata.Add(new KeyValuePair<string, object>("interval", (int)interval));
            // deviation arrives as an integer and is cast to float for the computation, so only
            // whole values such as 2 or 3 can be requested.
            metadata.Add(new KeyValuePair<string, object>("deviation", (int)deviation));
            metadata.Add(new KeyValuePair<string, object>("bands_shift", (int)bands_shift));
            metadata.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            studyKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.Bands, metadata);
            study = GetCachedTAResult(studyKey);

            if (study == null)
            {
                FXTAStudy.StudyCalculationPrice calPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                study = FXTAStudyBOL.Compute(chartDataRaw, interval, (float)deviation, 0, calPrice);

                if (study != null)
                {
                    // The shift is applied before caching, so the cached result already carries
                    // bands_shift; that is why bands_shift is part of the key.
                    study.Shift(FXTAStudyResult.FXTAResultType.BOL_MIDDLE_BAND, -1, bands_shift, null);
                    dictStudyResultCache.Add(studyKey, study);
                }
                else return 0;
            }

            // mode 1 selects buffer 1 and mode 2 selects buffer 2; any other value, including
            // negatives or 3, falls back to buffer 0.
            int dataIdx = 0;
            if (mode == 1)
            {
                dataIdx = 1;
            }
            else if (mode == 2)
            {
                dataIdx = 2;
            }

            return GetSpecificTimeTAResult(study, dataIdx, shift);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetStudyBandsOnArray(MDouble[] array, MInt total, MInt period, MInt deviation, MInt bands_shift, MInt mode, MInt shift)
        {
            // Each element becomes one data point whose first four fields are 0 and whose last
            // field carries the element, kept in the array's order.
            List<FXChartData> chartDataRaw = new List<FXChartData>();
            MDouble value;
            FXTATempData temp;
            FXTAResult study = null;

            for (int i = 0; i < array.Length; i++)
            {
                value = array[i];
                temp = new FXTATempData(0, 0, 0, 0, (double)value);
                chartDataRaw.Add(temp);
            }

            // Computed anew on every call; nothing from the array path is stored in
            // dictStudyResultCache.
            study = FXTAStudyBOL.Compute(chartDataRaw, period, (float)deviation, 0, FXTAStudy.StudyCalculationPrice.CS_PRICE_CLOSE);
            // All three bands are shifted by bands_shift before the value at shift is read.
            if (study != null) study.Shift(FXTAStudyResult.FXTAResultType.BOL_MIDDLE_BAND, -1, bands_shift, null);
            else return 0;

            // Same buffer choice as GetStudyBands: mode 1 or 2 is used as the index, anything else
            // reads buffer 0.
            return GetSpecificTimeTAResult(study, (mode == 1 || mode == 2) ? (int)mode : 0, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetStudyBullsPower(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            List<FXChartData> chartDataRaw = null;
            List<KeyValuePair<string, object>> metadata = null;
            AlgoTradeStudyKey studyKey = null;
            FXTAResult study = null;

            ConvertProductAndPeriod(ref product, ref period);

            chartDataRaw = GetRawChartDataList(product, period, 0);

            if (chartDataRaw != null) metadata = new List<KeyValuePair<string, object>>();
            else return 0;

            metadata.Add(new KeyValuePair<string, object>("interval", (int)interval));
            // The result is always read from buffer 0, so only interval and applied_price
            // distinguish cache entries for this study.
            metadata.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            studyKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.BullsPower, metadata);
            study = GetCachedTAResult(studyKey);

            if (study == null)
            {
                FXTAStudy.StudyCalculationPrice calPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                study = FXTAStudyBullPower.Compute(chartDataRaw, interval, 0, calPrice);

                if (study != null) dictStudyResultCache.Add(studyKey, study);
            }

            return GetSpecificTimeTAResult(study, 0, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetStudyCCI(MString product, MInt period, MInt interval, MInt applied_price, MInt shift)
        {
            List<FXChartData> chartDataRaw = null;
            List<KeyValuePair<string, object>> metadata = null;
            AlgoTradeStudyKey studyKey = null;
            FXTAResult study = null;

            ConvertProductAndPeriod(ref product, ref period);

            chartDataRaw = GetRawChartDataList(product, period, 0);

            if (chartDataRaw != null) metadata = new List<KeyValuePair<string, object>>();
            else return 0;

            metadata.Add(new KeyValuePair<string, object>("interval", (int)interval));
            metadata.Add(new KeyValuePair<string, object>("applied_price", (int)applied_price));

            studyKey = new AlgoTradeStudyKey(product, period, AlgoTradeStudy.CCI, metadata);
            study = GetCachedTAResult(studyKey);

            if (study == null)
            {
                FXTAStudy.StudyCalculationPrice calPrice = AlgoTradeHelper.MQLPirceModeToIFXChartPriceMode(applied_price);
                // The 0.015 factor is fixed here rather than taken from the caller, so it is not
                // part of the cache key.
                study = FXTAStudyCCI.Compute(chartDataRaw, interval, 0.015f, 0, calPrice);

                if (study != null) dictStudyResultCache.Add(studyKey, study);
            }

            return GetSpecificTimeTAResult(study, 0, shift);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetStudyCCIOnArray(MDouble[] array, MInt total, MInt interval, MInt shift)
        {
            List<FXChartData> chartDataRaw = new List<FXChartData>();
            MDouble value;
            FXTATempData temp;
            FXTAResult study = null;

            for (int i = 0; i < array.Length; i++)
            {
                value = array[i];
                temp = new FXTATempData(0, 0, 0, 0, (double)value);
                chartDataRaw.Add(temp);
            }

            // Computed on each call without caching, using the library's typical-price mode.
            study = FXTAStudyCCI.Compute(chartDataRaw, interval, 0.015f, 0, FXTAStudy.StudyCalculationPrice.CS_PRICE_TYPICAL);

            if (study != null) return GetSpecificTimeTAResult(study, 0, shift);
            else return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override MDouble GetStudyCustom(MString product, MInt period, MString name, MInt mode, MInt shift, params object[] args)
        {
            // Only modes 0 through 7 are accepted; anything else returns 0 before any file or data
            // work.
            if (mode < 0 || mode > 7)
                return 0;

            // p is taken from period as passed, before ConvertProductAndPeriod rewrites period
            // below, and this p is what goes to the parameter check and the data request.
            MInt p = ConvertToRawPeriodValue(period);
            string dirPath, fileName;

            AlgoTradeFunction tempAlgoTradeFunction = null;
            byte[] ldBytes = null;
            Assembly asm = null;
            ConstructorInfo ctor = null;
            IEnumerable<FieldInfo> fields;
            MDouble[][] result = null;
            MDouble[] resultTemp = null;
            double result2 = 0;

            fileName = name + ".dll";
            dirPath = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "AlgoTrade");
            // The resolved path is kept in the field selectedCustomIndicatorDll, so it reflects
            // the latest call; for example, name "MyBands" resolves to MyBands.dll inside the
            // AlgoTrade folder next to the executable.
            selectedCustomIndicatorDll = Path.Combine(dirPath, fileName);

            if (!File.Exists(selectedCustomIndicatorDll))
            {
                OnLogMessage(fileName + " does not exist in \"" + dirPath + "\"");
                return result2;
            }

            ConvertProductAndPeriod(ref product, ref period);

            if (checkCommonParameters(product, p) == false)
                return result2;

            // Chart data for the product and p is requested before the indicator runs.
            requestChartDataBySymbolAndInterval(product, p);

            // A fresh instance serves as the host the indicator calls into, so the buffers it
            // fills are separate from this instance's and are read back through GetStudyResult.
            tempAlgoTradeFunction = new AlgoTradeFunction();

            // Reading the file into bytes and loading from memory keeps the library file on disk
            // from being locked by the loaded assembly. A rebuilt file is loaded anew.
            string asmKey = selectedCustomIndicatorDll + "|" + File.GetLastWriteTimeUtc(selectedCustomIndicatorDll).Ticks;
            // Assemblies loaded for earlier write times of the same file stay in
            // loadedCustomIndicators alongside the new one.
            if (!loadedCustomIndicators.TryGetValue(asmKey, out asm))
            {
                ldBytes = LoadAssemblyFile(selectedCustomIndicatorDll);
                if (ldBytes == null)
                    return result2;

                asm = Assembly.Load(ldBytes);
                loadedCustomIndicators[asmKey] = asm;
            }
            // The first type whose name contains "AlgoTrade" is used, and First throws if none
            // matches; type and program are fields, so each call replaces them.
            type = asm.GetTypes().First(t => t.Name.Contains("AlgoTrade"));

            // The indicator type must expose a public constructor taking IAlgoTradeFunction.
            ctor = type.GetConstructor(new System.Type[] { typeof(IAlgoTradeFunction) });
            program = (Program)ctor.Invoke(new object[] { tempAlgoTradeFunction });

            fields = InputParameters;

            // The caller's args are applied to the indicator's input fields before Init, so Init
            // and Start both see them.
            if (fields.Count() > 0)
                GetInputParameters(fields, args);

            // Any non-zero result from Init stops here and returns 0 without calling Start.
            int initResult = program.Init();

            if (initResult != 0)
                return result2;

            program.Start();

            result = tempAlgoTradeFunction.GetStudyResult();

            // mode is checked against the number of buffers the indicator filled; with 3 buffers,
            // for example, mode 5 returns 0.
            if (!(mode < result.Count()))
                return result2;

            resultTemp = result[(int)mode];

            // shift indexes the buffer directly: mode 1 with shift 4 returns result[1][4], while a
            // null buffer or a shift at or past its length returns 0.
            if (resultTemp != null && shift < resultTemp.Count())
                result2 = (double)resultTemp[(int)shift];

            return result2;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] LoadAssemblyFile(string assemblyFile)
        {
            // Returns the file's bytes, or null when reading fails, in which case GetStudyCustom
            // returns 0.
            byte[] result = null;

            try
            {
                result = File.ReadAllBytes(assemblyFile);
            }
            catch (FileNotFoundException)
            {
                // A missing file is logged with its path; any other read error gets only a generic
                // message.
                OnLogMessage("File not Found: " + assemblyFile);
            }
            catch (Exception)
            {
                OnLogMessage("Load File Failed");
            }

            return result;
        }

    }
}
