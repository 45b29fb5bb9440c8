/*
 * Computes a buckling safety factor for a cylindrical member, either with curvature (PipeCalc) or
 * treated as a plate (NotPipeCalc). E, Se, Sta and L must be set first, and PipeCalc also needs
 * RTset, because PipeSub reads R, t, K0–K3 and M1. Each calc solves a length equation for a stress
 * by an iteration that estimates the slope with a forward difference. It then divides the
 * allowable stress by the smaller of two reduced stresses. The root and the iteration count stay
 * in Skr and KI for the getters.
 */
using System;

internal class CBucklingFactor
{
    // ベースデータ: RTset で設定する固定値
    private double Sa;   // 許容応力 = min(Sta/1.8, Se/1.5) / 1.15
    private double Sca;  // （未使用）
    private double Skr;  // 座屈臨界応力
    private double K;    // t/R
    private double K0;   // (1+K)^4 - 1
    private double TR;   // （未使用）
    private double M1;   // 0.6667
    private double K1;   // 1 + K
    private double K2;   // K1^2
    private double K3;   // K1^3
    private double SE;
    private double L2;   // L^2
    private double PS;
    private int KI;      // 反復数
    public double R;     // 半径 R
    public double t;     // 板厚 t
    public double omg;
    public double Si;    // (π/L)^2 * E
    public double L;     // 相当長さ

    // プロパティ
    public double E
    {
        get { return _e; }
        set { _e = value; }  // ヤング率
    }
    public double m
    {
        get { return _m; }
        set { _m = value; }  // ポアソン比
    }
    public double Se
    {
        get { return _se; }
        set { _se = value; }
    }
    public double Sta
    {
        get { return _sta; }
        set { _sta = value; }
    }
    public double right
    {
        get { return _right; }
        set { _right = value; }
    }
    public double left
    {
        get { return _left; }
        set { _left = value; }
    }

    private double _e;
    private double _m;
    private double _se;
    private double _sta;
    private double _right;
    private double _left;

    // プレート形円筒の Sub 関数
    private double NotPipeSub(double X)
    {
        // The result is zero when stress X matches length L, since the first term is compared with
        // L squared.
        double zeta = 2.317 * (0.05 + L / 500) * X / (Se - X);
        return Math.PI * Math.PI * E / X * (1 - (1 - (0.25 - 0.005 * zeta) * zeta) * zeta) - L * L;
    }

    // 円筒の Sub 関数（曲率有り）
    // X: 中心角度（ラジアン）
    private double PipeSub(double X)
    {
        double CX = Math.Cos(X);
        double SX = Math.Sin(X);
        double XHAN;
        double C1 = SX * CX;
        double C2 = SX * SX;
        double G1, B3, G2, B4;
        double STD = (R + t) * (CX + 1);
        double K12 = t + R + R;
        double YR2 = t / R;
        double G3;

        // XHAN = (STD - R - t) / R, so this range keeps XHAN strictly between -1 and 1 and the
        // square root below real. For example, R = 100 and t = 10 admit STD in (10, 210), giving
        // XHAN in (-1, 1).
        if (STD > t && STD < K12)
        {
            XHAN = STD / R - (1 + YR2);
            B3 = Math.Sqrt(1 - XHAN * XHAN);
            B4 = XHAN * B3;
            double B8 = B3 * B3;
            G2 = 0.5 * Math.PI - Math.Atan(XHAN / B3);
            G1 = (K3 * SX * C2 - B3 * B8) / (K2 * (X - C1) - (G2 - B4)) * M1;
            // PS is written on every call, and PipeCalc uses whatever the last call left as the
            // critical stress.
            PS = G1 * Se / (G1 + SE / R);
            G3 = Math.PI * E / PS / K0 * ((K0 + 1) * (X - (1 + M1 * C2) * C1) - (G2 - (1 + M1 * B8) * B4) +
                    4 * G1 * (K3 * (X * CX - (1 - C2 / 3) * SX) - (G2 * XHAN - (1 - B8 / 3) * B3))) - L2;
        }
        else
        {
            G1 = K3 * SX * C2 / (K2 * (X - C1) - Math.PI) * M1;
            PS = G1 * Se / (G1 + SE / R);
            G3 = Math.PI * E / PS / K0 * ((K0 + 1) * (X - (1 + M1 * C2) * C1) - Math.PI +
                    4 * G1 * (K3 * (X * CX - (1 - C2 / 3) * SX) - Math.PI * K1 * CX)) - L2;
        }

        return G3;
    }

    // RTセット
    public void RTset(double rr, double tt)
    {
        R = rr;
        t = tt;
        K = t / R;
        K0 = Math.Pow(1 + K, 4.0) - 1;
        K1 = K + 1;
        K2 = K1 * K1;
        K3 = K1 * K2;
        M1 = 0.6666666666666666;
    }

    // 円筒の座屈応力計算（曲率有り）
    public double PipeCalc()
    {
        int NOX;
        double FI, HX1, HX2, HX3, X0, X1, X2 = default;
        const double EPS1 = 1.0E-10;
        const double EPS2 = 1.0E-09;
        double PS5;

        // Sa is the smaller of Sta/1.8 and Se/1.5, divided by 1.15. For example, Sta = 360 and Se
        // = 240 give min(200, 160) / 1.15 ≈ 139.1.
        Sa = Math.Min(Sta / 1.8, Se / 1.5);
        Sa = Sa / 1.15;
        Si = Math.PI / L;
        Si = Si * Si * E;
        // SE is read inside PipeSub, so it must be set before the first PipeSub call.
        SE = R / 2.0 * Math.Sqrt(1.0 + K1 * K1) * (0.05 + L / 500);
        L2 = L * L;
        X1 = 3.0;
        X0 = X1;
        PS5 = PipeSub(X0);
        NOX = -1;
        // Each pass takes a secant-style step HX2 = -f·EPS2 / (f(X1+EPS2) - f). The loop ends when
        // the step drops below EPS1 (NOX 0) or the residual is near zero (NOX 1). If 1000 passes
        // run out, NOX stays -1.
        for (KI = 0; KI < 1000 && NOX != 0 && NOX != 1; KI++)
        {
            X0 = X1 + EPS2;
            FI = PipeSub(X0);
            HX1 = FI - PS5;
            HX2 = -PS5 * EPS2 / HX1;
            X2 = X1 + HX2;
            X0 = X2;
            // This last evaluation at X2 also refreshes PS, which is the value used below.
            HX3 = PipeSub(X0);
            if (Math.Abs(HX2) < EPS1) NOX = 0;
            else if (Math.Abs(HX3) < 1.0E-15) NOX = 1;
            else
            {
                X1 = X2;
                PS5 = HX3;
            }
        }
        if (NOX == -1) NOX = 9;

        double S1;
        if (NOX > 2)
        {
            S1 = 0;
        }
        else
        {
            double S3, S4;
            S3 = Si / 2.5;
            S4 = PS / 1.5;
            // S1 = Sa / min(S3, S4). For example, Sa = 139, S3 = 100 and S4 = 200 give 1.39.
            // Results below 1 are raised to 1. An unsolved case gives 0.
            if (S3 > S4) S1 = Sa / S4;
            else S1 = Sa / S3;

            if (S1 < 1) S1 = 1;
        }

        Skr = PS;
        return S1;
    }

    // プレート形円筒の座屈応力計算
    public double NotPipeCalc()
    {
        int NOX;
        double HX1, HX2, HX3, X0, X1, X2 = default;
        const double EPS1 = 1.0E-05;
        const double EPS2 = 1.0E-10;
        double WS, WI2;

        Sa = Math.Min(Sta / 1.8, Se / 1.5);
        Sa = Sa / 1.15;
        Si = Math.PI / L;
        Si = Si * Si * E;

        // The starting guess is the Euler-type stress for a length of 200.
        WI2 = Math.PI / 200.0;
        WI2 = WI2 * WI2 * E;

        X1 = WI2;
        X0 = X1;
        WS = NotPipeSub(X0);
        NOX = 9;
        for (KI = 0; KI < 1000 && NOX != 0 && NOX != 1; KI++)
        {
            X0 = X1 + EPS1;
            HX1 = NotPipeSub(X0) - WS;
            HX2 = -WS * EPS1 / HX1;
            X2 = X1 + HX2;
            X0 = X2;
            HX3 = NotPipeSub(X0);
            if (Math.Abs(HX2) < EPS2) NOX = 0;
            else if (Math.Abs(HX3) < 1.0E-15) NOX = 1;
            else
            {
                X1 = X2;
                WS = HX3;
            }
        }

        // X2 from the last pass is used whether or not NOX shows convergence.
        WI2 = X2;

        WS = Si / 2.5;
        double WS2;
        WS2 = WI2 / 1.5;
        double S1;
        if (NOX > 2)
        {
            S1 = 0;
        }
        else
        {
            if (WS > WS2) S1 = Sa / WS2;
            else S1 = Sa / WS;

            if (S1 < 1) S1 = 1;
        }

        Skr = WI2;
        return S1;
    }

    // 反復回数取得
    public int NumConvergence()
    {
        // KI counts completed passes, so a solve that stops on its first pass reports 1.
        return KI;
    }

    // 座屈臨界応力
    public double BucklingStress()
    {
        return Skr;
    }
}
