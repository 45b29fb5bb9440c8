/*
 * Reads six invariant-culture numbers from the command line, or uses sample values, then prints
 * omega, buckling stress and iteration count for a plate section, then for a pipe section after
 * RTset.
 */
using System;
using System.Globalization;

// 引数: E Se Sta L R t（なければサンプル値）
double[] a = args.Length > 0
    ? Array.ConvertAll(args, s => double.Parse(s, CultureInfo.InvariantCulture))
    : new[] { 205000.0, 235, 400, 100, 100, 10 };

var b = new CBucklingFactor { E = a[0], Se = a[1], Sta = a[2], L = a[3] };
Console.WriteLine($"plate: omega {b.NotPipeCalc()} stress {b.BucklingStress()} iterations {b.NumConvergence()}");
b.RTset(a[4], a[5]);
Console.WriteLine($"pipe: omega {b.PipeCalc()} stress {b.BucklingStress()} iterations {b.NumConvergence()}");
