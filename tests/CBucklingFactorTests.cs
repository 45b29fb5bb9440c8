/*
 * Tests CBucklingFactor on a member with E 205000 and Se 235. Each test builds a fresh member
 * through Member, and Calc picks the plate or pipe path, setting R 100 and t 10 before PipeCalc.
 * The checks cover the solved buckling equation, omega as Sa over the smaller allowable stress,
 * the floor at one, Sta governing Sa, RTset, and the 1000-iteration cap.
 */
using System;
using Xunit;

public class CBucklingFactorTests
{
    // Sa = min(Sta/1.8, Se/1.5) / 1.15（Se 235, Sta 400 なら Se が支配）
    private const double Sa = 235 / 1.5 / 1.15;

    private static CBucklingFactor Member(double L, double Sta = 400)
    {
        return new CBucklingFactor { E = 205000, Se = 235, Sta = Sta, L = L };
    }

    private static double Calc(CBucklingFactor b, bool pipe)
    {
        if (!pipe) return b.NotPipeCalc();
        b.RTset(100, 10);
        return b.PipeCalc();
    }

    [Fact]
    public void PlateSectionSolvesItsEquation()
    {
        var b = Member(100);
        Assert.Equal(1.8418635, b.NotPipeCalc(), 1e-6);
        double X = b.BucklingStress();
        // Recomputes zeta from the returned stress X and checks that π²E/X times the zeta
        // polynomial gives L² = 10000, so the root itself is verified.
        double zeta = 2.317 * (0.05 + 100 / 500.0) * X / (235 - X);
        Assert.Equal(100 * 100, Math.PI * Math.PI * 205000 / X * (1 - (1 - (0.25 - 0.005 * zeta) * zeta) * zeta), 1e-6);
        Assert.Equal(7, b.NumConvergence());
    }

    [Fact]
    public void PipeSectionConverges()
    {
        var b = Member(100);
        Assert.Equal(1.6833141, Calc(b, true), 1e-6);
        Assert.Equal(124.919963, b.BucklingStress(), 1e-5);
        Assert.Equal(11, b.NumConvergence());
    }

    // omega = Sa / min(Si/2.5, Skr/1.5)
    [Theory]
    [InlineData(false, 100, true)]
    [InlineData(false, 150, false)]
    [InlineData(true, 50, true)]
    [InlineData(true, 100, false)]
    public void SmallerTermGoverns(bool pipe, double L, bool skrGoverns)
    {
        var b = Member(L);
        double omg = Calc(b, pipe);
        // For plate L 100, omega 1.8418635 gives Sk = 136.23 / 1.8418635 ≈ 73.97, below Si =
        // (π/100)²·205000/2.5 ≈ 80.93, so Skr governs.
        double Sk = b.BucklingStress() / 1.5;
        double Si = Math.Pow(Math.PI / L, 2) * 205000 / 2.5;
        Assert.Equal(skrGoverns, Sk < Si);
        Assert.Equal(Sa / Math.Min(Sk, Si), omg, 1e-9);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StockyMemberIsRaisedToOne(bool pipe)
    {
        var b = Member(10);
        double omg = Calc(b, pipe);
        // Shows the raw ratio is below one, so the 1.0 comes from the floor and not from the
        // formula.
        Assert.True(Sa / (b.BucklingStress() / 1.5) < 1);
        Assert.Equal(1.0, omg);
    }

    [Fact]
    public void LowStaGovernsSa()
    {
        var b = Member(100, 240);
        double omg = b.NotPipeCalc();
        // 240/1.8 = 133.3 is under 235/1.5 = 156.7, so Sta sets Sa here.
        Assert.Equal(240 / 1.8 / 1.15 / (b.BucklingStress() / 1.5), omg, 1e-9);
    }

    [Fact]
    public void RTsetChangesPipeResult()
    {
        var b = Member(50);
        b.RTset(100, 10);
        double o1 = b.PipeCalc();
        Assert.Equal(191.689814, b.BucklingStress(), 1e-5);
        b.RTset(50, 10);
        Assert.NotEqual(o1, b.PipeCalc());
        Assert.Equal(191.687464, b.BucklingStress(), 1e-5);
    }

    // 1000 回で収束しないとき: 0
    [Theory]
    [InlineData(false, 300)]
    [InlineData(true, 0)]
    public void NonConvergence(bool pipe, double L)
    {
        var b = Member(L);
        // On non-convergence omega is 0 and is not raised to one.
        Assert.Equal(0, Calc(b, pipe));
        Assert.Equal(1000, b.NumConvergence());
    }
}
