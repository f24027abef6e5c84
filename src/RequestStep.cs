/// <summary>
/// "request_step" that a controller hands its view around a request: REQUESTING (0) while the
/// request is out, when the view shows the pressed button waiting.
/// </summary>
public enum RequestStep
{
    REQUESTING = 0,
}
