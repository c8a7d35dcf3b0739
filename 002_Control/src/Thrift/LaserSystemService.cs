/**
 * The client of the laser-system Thrift service (LaserSystemService, served on localhost:2231), in the style of the
 * Thrift Compiler (0.9.3). Its IDL and generated source are missing, and the suite only creates the client
 * (Server.cs), so it holds no service calls.
 */
using Thrift.Protocol;

namespace PELVEBEX
{
  public partial class LaserSystemService {
    public partial class Client {
      protected TProtocol iprot_;
      protected TProtocol oprot_;
      protected int seqid_;

      public Client(TProtocol prot)
      {
        iprot_ = prot;
        oprot_ = prot;
      }
    }
  }
}
