/*
 * Turns an Action into a parameterless Action exposed as Method. The non-generic form stores the
 * given Action as it is. The one- and two-argument forms keep the arguments fixed at construction,
 * and their Method points at Adapt, which calls the wrapped delegate with those stored values.
 */
using System;

public class P_Aciton
{
    public Action Method;
    public P_Aciton(Action method)
    {
        this.Method = method;
    }
}

public class P_Aciton<T>
{
    public Action Method;
    Action<T> OrgMethod;
    T para;

    public P_Aciton(Action<T> method, T para)
    {
        this.OrgMethod = method;
        this.para = para;
        this.Method = Adapt;
    }

    public void Adapt()
    {
        this.OrgMethod(para);
    }
}

public class P_Aciton<T, V>
{
    public Action Method;
    Action<T, V> OrgMethod;
    T Tpara;
    V Vpara;

    public P_Aciton(Action<T, V> method, T tpara, V vpara)
    {
        this.OrgMethod = method;
        this.Tpara = tpara;
        this.Vpara = vpara;
        this.Method = Adapt;

    }

    public void Adapt()
    {
        this.OrgMethod(Tpara, Vpara);
    }
}
