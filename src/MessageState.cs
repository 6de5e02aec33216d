/**
 * 消息的状态
 */
public enum MessageState
{
	/** 等待接收 */
	Waiting,
	/** 消息已成功接收 */
	Finish,
	/** 消息超时失败 */
	TimeOut
}
