// Stand-in for IYandexAppMetrica (AppMetrica analytics SDK, global namespace): the reporter that AppMetrica.Instance returns.
using System.Collections.Generic;

public interface IYandexAppMetrica
{
    void ReportEvent(string message);
    void ReportEvent(string message, Dictionary<string, object> parameters);
}
