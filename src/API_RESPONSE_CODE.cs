// Client-side outcome of an API call (NONE = success), with the other names the controllers give to success.
public enum API_RESPONSE_CODE {
  NONE,
  API_LOCKED,
  TIMEOUT,
  SERVER_ERROR,
  API_ERROR,
  MAINTENANCE_MODE,
  APP_UPDATE,
  NEW_RESOURCE,
  BLOCKED_USER,
  SERVICE_END,
  NEW_INFORMATION,
  LOGIN_BONUS,
}

public static class eAPIGetResultStatus {
  public const API_RESPONSE_CODE GetSuccess = API_RESPONSE_CODE.NONE;
}

public static class APIStatusCode {
  public const API_RESPONSE_CODE S_OK = API_RESPONSE_CODE.NONE;
}

public static class RETURN_TYPE {
  public const API_RESPONSE_CODE RET_OK = API_RESPONSE_CODE.NONE;
}

namespace Constants {
  public static class STATE {
    public const API_RESPONSE_CODE STATE_OK = API_RESPONSE_CODE.NONE;
  }
}
